/*
 * Decides whether two page visitors count as the same by comparing chat state, current status,
 * chat operator id, id and chat session id. A null session id is treated as empty.
 */
using WELVIZO.Model.ServiceObjects.People;
using System;
using System.Collections.Generic;

namespace WELVIZO.ViewModels
{
    public class PageVisitorEqualityComparer : IEqualityComparer<PageVisitor>
    {
        /// <summary>
        /// Neither argument may be null, because both are dereferenced straight away.
        /// </summary>
        public bool Equals(PageVisitor x, PageVisitor y)
        {
            if(!x.ChatState.Equals(y.ChatState))
                return false;
            if (!x.CurrentStatus.Equals(y.CurrentStatus))
                return false;
            if (!x.ChatOperatorId.Equals(y.ChatOperatorId))
                return false;
            if (!x.Id.Equals(y.Id))
                return false;

            var xSessionId = x.ChatSessionId ?? String.Empty;
            var ySessionId = y.ChatSessionId ?? String.Empty;
            return xSessionId.Equals(ySessionId);
        }

        public int GetHashCode(PageVisitor obj)
        {
            return obj.GetHashCode();
        }
    }
}
