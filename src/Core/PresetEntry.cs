using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using static Constants;

namespace Core
{
    /// <summary>
    /// One preset of the database. The database files in the folder "database" next to the
    /// program are merged into one cache file at start and on Reimport. A preset is an element
    /// "preset" under a "platform" element (whose name is the preset's platform) under a section:
    /// "presets", or FlaggedNodeName for flagged presets. The preset's attributes give its name,
    /// the image's SHA-1 it matches, its product id, region and header values (hex, "0x" first);
    /// its children "archive" name patch archives in the patch folder, and "patch" the patches.
    /// </summary>
    internal class PresetEntry
    {
        const string DatabaseFolder = "database";
        const string RootName = "database";
        const string PresetName = "preset";
        const string PatchName = "patch";
        const string ArchiveName = "archive";

        readonly XmlNode node;

        internal PresetEntry(XmlNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// A loaded SFROM's image: it carries no preset.
        /// </summary>
        internal PresetEntry(RomImage rom) : this((XmlNode)null) { }

        /// <summary>
        /// Builds the cache from every database file when the cache is missing; an existing
        /// cache is kept. Each file's sections are copied under the cache's root.
        /// </summary>
        internal static void MergeDatabaseFiles()
        {
            string cachePath = AppHelper.GetAppFilePath(Strings.DatabaseCacheFile());
            if (File.Exists(cachePath)) return;
            XmlDocument cache = new XmlDocument();
            XmlElement root = cache.CreateElement(RootName);
            cache.AppendChild(root);
            string folder = AppHelper.GetAppFilePath(DatabaseFolder);
            if (Directory.Exists(folder)) {
                foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(path => path, StringComparer.Ordinal)) {
                    XmlDocument part = new XmlDocument();
                    part.Load(file);
                    foreach (XmlNode section in part.DocumentElement.ChildNodes)
                        root.AppendChild(cache.ImportNode(section, true));
                }
            }
            cache.Save(cachePath);
        }

        /// <summary>
        /// The presets whose sha1 is the image's SHA-1.
        /// </summary>
        internal static List<XmlNode> FindEntries(RomImage rom)
        {
            XmlDocument cache = new XmlDocument();
            cache.Load(AppHelper.GetAppFilePath(Strings.DatabaseCacheFile()));
            string sha1 = Convert.ToHexString(rom.GetSha1());
            return cache.GetElementsByTagName(PresetName).Cast<XmlNode>()
                .Where(entry => string.Equals(Attribute(entry, "sha1", null), sha1, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        internal bool HasCurrentNode() => node != null;
        internal string GetName() => Attribute(node, Strings.NameAttribute(), string.Empty);
        internal string GetPlatform() => Attribute(node?.ParentNode, Strings.NameAttribute(), string.Empty);
        internal string GetProductId() => Attribute(node, "product", null);
        internal RomMapMode GetMapMode() => Enum.TryParse(Attribute(node, "region", null), true, out RomMapMode mode) ? mode : RomMapMode.None;

        // Header values, as PatchFile.Initialize reads them
        internal string GetTitle() => Attribute(node, "title", string.Empty);
        internal string GetChecksum() => Attribute(node, "checksum", "0x0");
        internal string GetOptions() => Attribute(node, "options", "0x0");
        internal string GetStepCount() => Attribute(node, "steps", "0x1");
        internal string GetStepLimit() => Attribute(node, "limit", "0x1");
        internal uint GetVersion() => Hex(Attribute(node, "version", "0x2"));
        internal uint GetCapacity() => Hex(Attribute(node, "capacity", "0x64"));
        internal uint GetSpeed() => Hex(Attribute(node, "speed", "0x14"));

        // Patches: their ids, their archives, and each one's entry prefix, requirement, level and tooltip
        internal List<string> GetPatchIds() => Children(PatchName).Select(patch => Attribute(patch, "id", string.Empty)).ToList();
        internal List<string> GetArchiveNames() => Children(ArchiveName).Select(archive => Attribute(archive, Strings.NameAttribute(), string.Empty)).ToList();
        internal string GetPatchEntry(string id) => Attribute(GetPatch(id), "entry", string.Empty);
        internal string GetPatchRequirement(string id) => Attribute(GetPatch(id), "requires", string.Empty);
        internal int GetPatchLevel(string id) => int.Parse(Attribute(GetPatch(id), "level", "0"), CultureInfo.InvariantCulture);
        internal string GetPatchTip(string id) => Attribute(GetPatch(id), "tip", string.Empty);

        IEnumerable<XmlNode> Children(string name) =>
            node == null ? Enumerable.Empty<XmlNode>() : node.ChildNodes.Cast<XmlNode>().Where(child => child.Name == name);

        XmlNode GetPatch(string id) =>
            Children(PatchName).FirstOrDefault(patch => string.Equals(Attribute(patch, "id", null), id, StringComparison.OrdinalIgnoreCase));

        static string Attribute(XmlNode owner, string name, string fallback) => owner?.Attributes?[name]?.Value ?? fallback;

        static uint Hex(string text) => uint.Parse(text.Remove(0, 2), NumberStyles.HexNumber);
    }
}
