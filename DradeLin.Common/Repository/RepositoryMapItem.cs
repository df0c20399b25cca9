using System.Collections.Generic;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// An entry of the repository map: a registered report and the definitions registered with it.
    /// </summary>
    public class RepositoryMapItem
    {
        public RepositoryMapItem(string id, RuntimeExecuteType executeType)
        {
            Id = id;
            ExecuteType = executeType;
            SubItems = new List<KeyValuePair<string, RepoKind>>();
        }

        /// <summary>ID of the registered report.</summary>
        public string Id { get; private set; }

        public RuntimeExecuteType ExecuteType { get; private set; }

        /// <summary>The definitions registered with it: key and kind, in order.</summary>
        public List<KeyValuePair<string, RepoKind>> SubItems { get; private set; }

        /// <summary>Adds a definition registered with the report.</summary>
        public void AddSubItem(string key, RepoKind kind)
        {
            SubItems.Add(new KeyValuePair<string, RepoKind>(key, kind));
        }
    }
}
