/*
 * Navigation data for a knowledge item's details, with a flag that enables sharing.
 */
using WELVIZO.Model.ServiceObjects.Knowledge;

namespace WELVIZO.Model
{
    public class KnowledgeDetailsNavigationData
    {
        public KnowledgeItem KnowledgeItem { get; set; }

        public bool HasShareOptionEnabled { get; set; }
    }
}
