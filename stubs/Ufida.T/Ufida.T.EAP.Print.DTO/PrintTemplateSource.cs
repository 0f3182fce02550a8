// Stand-in for Ufida.T.EAP.Print.DTO.PrintTemplateSource, which no part holds: the values of PrintTemplateDTO.Target
// (the callers compare Target with 0 and 1 as well).
namespace Ufida.T.EAP.Print.DTO
{
    public static class PrintTemplateSource
    {
        public const int TempSource = 0;
    }
}
