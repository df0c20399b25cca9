using System;
using System.Collections.Generic;
using System.IO;
using DradeLin.Common.Configuration;

namespace DradeLin.Common.Resources
{
    /// <summary>
    /// Message texts by code, read once from the catalogue Messages.txt (CODE=text lines).
    /// </summary>
    public static class MessageManager
    {
        private static readonly Lazy<Dictionary<string, string>> messages = new Lazy<Dictionary<string, string>>(Load);

        /// <summary>
        /// Returns "CODE: text" with the arguments filled in; an unknown code gives the code and its arguments.
        /// </summary>
        public static string GetMessage(string code, params string[] args)
        {
            args = args ?? new string[0];
            string text;
            if (code == null || !messages.Value.TryGetValue(code, out text))
            {
                return code + ": " + string.Join(", ", args);
            }
            // Missing arguments are left empty rather than failing the format.
            object[] values = new object[Math.Max(args.Length, 10)];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = i < args.Length ? args[i] : "";
            }
            return code + ": " + string.Format(text, values);
        }

        private static Dictionary<string, string> Load()
        {
            using (Stream stream = typeof(MessageManager).Assembly.GetManifestResourceStream("DradeLin.Common.Resources.Messages.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                return SettingsFolder.ParseKeyValues(reader.ReadToEnd().Split('\n'), text => text);
            }
        }
    }
}
