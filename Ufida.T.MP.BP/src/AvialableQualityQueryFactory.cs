/*
 * Picks the available-quantity query from option.GetAvailableBeforeSomeDate: TimeAqQuery when it
 * is true, otherwise NoTimeAqQuery, each built with the same option.
 */
namespace Ufida.T.MP.BP
{
    using Ufida.T.EAP.Dal;
    using Ufida.T.MP.DTO;
    
    public class AvialableQualityQueryFactory
    {
        public static IAqQuery Create(ITimeAqOption option)
        {
            if (option.GetAvailableBeforeSomeDate)
            {
                return new TimeAqQuery(option);
            }
            else
            {
                return new NoTimeAqQuery(option);
            }
        }
    }
}
