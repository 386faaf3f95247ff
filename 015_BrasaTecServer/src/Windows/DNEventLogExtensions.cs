/*
 * Copies each EventLogEntry into a DNEventLogEntry and writes a list of them as an XML string.
 * ToDNEventLogEntry copies the fields one by one, keeping the entry type both as its number and as
 * its name (Warning gives 2 and "Warning"). SerializeEventLogEntiesAsXml maps every entry through
 * it and serializes the list under a root element named from the log.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace BrasaTec.Server.Windows
{
    /// <summary>Copies event log entries into the host's flat DNEventLogEntry form.</summary>
    internal static class DNEventLogExtensions
    {
        public static DNEventLogEntry ToDNEventLogEntry(this EventLogEntry entry)
        {
            return new DNEventLogEntry
            {
                MachineName = entry.MachineName,
                Index = entry.Index,
                Category = entry.Category,
                InstanceId = entry.InstanceId,
                EntryType = (int)entry.EntryType,
                EntryTypeString = entry.EntryType.ToString(),
                Source = entry.Source,
                TimeGenerated = entry.TimeGenerated,
                TimeWritten = entry.TimeWritten,
                Message = entry.Message,
                UserName = entry.UserName
            };
        }

        /// <summary>
        /// The entries as XML: a list of DNEventLogEntry in the given order, under the root element
        /// named after the log.
        /// </summary>
        public static string SerializeEventLogEntiesAsXml(this List<EventLogEntry> entries, string logName)
        {
            var list = entries.ConvertAll(ToDNEventLogEntry);
            // The root name must be a valid XML name, so a null or empty log name becomes
            // "EventLog" and other names are encoded, e.g. "My Log" becomes "My_x0020_Log".
            var serializer = new XmlSerializer(typeof(List<DNEventLogEntry>), new XmlRootAttribute(XmlConvert(logName)));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, list);
                // Since the writer is a StringWriter, the XML declaration names utf-16 as its
                // encoding.
                return writer.ToString();
            }
        }

        private static string XmlConvert(string logName) =>
            System.Xml.XmlConvert.EncodeLocalName(string.IsNullOrEmpty(logName) ? "EventLog" : logName);
    }
}
