// Stand-in for Ufida.T.EAP.Domains.DTOStatus, which no part holds: written from its callers.

namespace Ufida.T.EAP.Domains
{
    public enum DTOStatus
    {
        Unchanged,
        Modified,
        Updated,
        New,
        Deleted,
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
