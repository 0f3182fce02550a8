// Stand-in for the supply chain's list extension that the sales BPs call on a voucher's lines (IList<T>.ForEach).
namespace Ufida.T.SCM.Base
{
    public static class ListExtensions
    {
        /// <summary>Runs the action on each item of the list, in order.</summary>
        public static void ForEach<T>(this System.Collections.Generic.IList<T> source, System.Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
