// Stand-in for Ufida.T.AA.DTO.CurrencyDTO: a currency (code, name, sign).
namespace Ufida.T.AA.DTO
{
    public class CurrencyDTO
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string CurrencySign { get; set; }

        public decimal ExchangeRate { get; set; }
        public dynamic CalDirection { get; set; }

        public dynamic ID { get; set; }
        public bool IsNative { get; set; }
    }
}
