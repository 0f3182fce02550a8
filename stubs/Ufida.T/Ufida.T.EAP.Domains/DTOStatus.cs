// Stand-in for Ufida.T.EAP.Domains.DTOStatus, which no part holds: written from its callers.

namespace Ufida.T.EAP.Domains
{
    public enum DTOStatus
    {
        Deleted,
        Modified,
        Updated,
        New,
        Unchanged,
        UnModified,
        Added,
        Delete,
        InNew,
        Original,
        Submitted,
        Changed,
        Removed,
        Update,
        Touch,
        UnChanged,
        Invalid,
        Remove,
        Normal,
        DeleteStatus
    }
}
