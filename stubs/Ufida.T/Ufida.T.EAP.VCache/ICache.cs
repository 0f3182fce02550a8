// Stand-in for Ufida.T.EAP.VCache.ICache: one named cache, a table of values by key.
namespace Ufida.T.EAP.VCache
{
    public interface ICache
    {
        dynamic this[object key] { get; set; }

        System.Collections.ICollection Keys { get; }

        bool Contains(object key);

        void Add(object key, object value);

        void Remove(object key);

        void Clear();
    }
}
