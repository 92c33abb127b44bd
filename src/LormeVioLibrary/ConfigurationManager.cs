using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LormeVioLibrary
{
    /// <summary>
    /// Reads passwords from a configuration file that holds them by key, in sections by name.
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// The single shared instance.
        /// </summary>
        public static ConfigurationManager Instance { get; } = new ConfigurationManager();

        /// <summary>
        /// Loads the configuration file at the given path.
        /// </summary>
        /// <param name="path"></param>
        public void Initialize(string path)
        {
            document = XDocument.Load(path);
        }

        /// <summary>
        /// Returns the password stored under the key in the section.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string PasswordForKey(string section, string key)
        {
            var password = document.Root.Elements("section")
                .Where(element => (string) element.Attribute("name") == section)
                .Elements("password")
                .FirstOrDefault(element => (string) element.Attribute("key") == key);

            if (password == null)
            {
                throw new KeyNotFoundException($"No password for key '{key}' in section '{section}'");
            }

            return password.Value;
        }

        /* Private storage */
        private XDocument document;
    }
}
