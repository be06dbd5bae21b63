/*
 * An entry in a grouped canned-response list, holding a set (Set), its loaded content
 * (SetContent), or both. Equality and hashing use Set when it is present and otherwise fall back
 * to SetContent. IsSetContent reports whether content is attached.
 */
using System;

namespace WELVIZO.Model.ServiceObjects.CannedResponseSets
{
    public class CannedResponseItemGroup
    {
        public CannedResponseItem Set { get; set; }

        public LoadableItemViewModel<CannedResponseSetItem> SetContent { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as CannedResponseItemGroup;

            if (other == null) return false;

            if (Set == null && other.Set != null || Set != null && other.Set == null) return false;

            if (SetContent == null && other.SetContent != null ||
                SetContent != null && other.SetContent == null)
                return false;

            // When both groups have a Set, only Set is compared and SetContent is ignored, which
            // matches GetHashCode.
            if (Set != null) return Set.Equals(other.Set);

            return SetContent.Equals(other.SetContent);
        }

        public override int GetHashCode()
        {
            // Without a Set, the hash comes from SetContent, or is 1 if that is null too.
            if (Set == null) return SetContent?.GetHashCode() ?? 1;

            return Set.GetHashCode();
        }

        public bool IsSetContent => SetContent != null;
    }
}
