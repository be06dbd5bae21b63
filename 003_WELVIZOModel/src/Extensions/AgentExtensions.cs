/*
 * Adds permission checks to Agent. Each check looks for one permission key string in the agent's
 * Permissions collection. Every method except the last also passes for any admin, because IsAdmin
 * is tested first and short-circuits.
 */
using System.Linq;
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model.Extensions
{
    public static class AgentExtensions
    {
        public static bool CanCreateEditKnowledgeItem(this Agent agent)
        {
            // The key string, not the method name, decides the result; several keys differ from
            // their method names, such as "manage_delete_tickets" and "manage_tickets_permission".
            return agent.IsAdmin || agent.Permissions.Contains("manage_knowledge_base");
        }

        public static bool CanDeleteCallbackItem(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("delete_callbacks");
        }

        public static bool CanDeleteKnowledgeItem(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("delete_knowledge_base_articles");
        }

        public static bool CanDeleteTickets(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("manage_delete_tickets");
        }

        public static bool CanDeleteVisitorNotes(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("delete_visitor_notes");
        }

        public static bool CanLogPeopleOff(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("log_people_off");
        }

        public static bool CanManageCannedContent(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("manage_canned_content");
        }

        public static bool CanManageMyCannedContent(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("manage_my_canned_content");
        }

        /// <summary>
        /// Checks "manage_personal_canned_content", without "my", unlike the sibling method above.
        /// </summary>
        public static bool CanManageMyPersonalCannedContent(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("manage_personal_canned_content");
        }

        public static bool CanManageTickets(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("manage_tickets_permission");
        }

        public static bool CanReassignTickets(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("reassign_tickets");
        }

        public static bool CanStealChatPermission(this Agent agent)
        {
            return agent.IsAdmin || agent.Permissions.Contains("steal_a_chat");
        }

        /// <summary>
        /// Unlike the other checks, this returns false for a null agent and does not consult
        /// IsAdmin. An admin whose Permissions hold this key is still limited to their own
        /// department.
        /// </summary>
        public static bool ShouldViewAgentsInMyDepartmentOnly(this Agent agent)
        {
            if (agent == null) return false;

            return agent.Permissions.Contains("view_agents_in_my_department_only");
        }
    }
}
