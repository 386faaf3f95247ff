/*
 * Reads a Windows event log through System.Diagnostics.EventLog and returns its entries either one
 * at a time or as an XML string. OpenEventLog must succeed first, because it sets the log and the
 * log name that every loader reads. Each bool loader filters the log's entries by severity and/or
 * time written, sorts them with the newest TimeGenerated first, and replaces the stored list.
 * GetEventsCount and GetEventEntry then read that stored list by index. Each Xml loader applies
 * the same filters and order but serializes the result instead, leaving the stored list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BrasaTec.Common.Extension;

namespace BrasaTec.Server.Windows
{
    /// <summary>
    /// Flat, field-only copy of one event log entry, built from a stored EventLogEntry by
    /// ToDNEventLogEntry when GetEventEntry is called.
    /// </summary>
    public class DNEventLogEntry
    {
        public string MachineName;
        public int Index;
        public string Category;
        public long InstanceId;
        public int EntryType;
        public string EntryTypeString;
        public string Source;
        public DateTime TimeGenerated;
        public DateTime TimeWritten;
        public string Message, UserName;
    }

    public class DNEventLog
    {
        /// <summary>
        /// Set only by OpenEventLog; the loaders that check it throw while it is still null.
        /// </summary>
        private EventLog _log;
        /// <summary>
        /// The name passed to OpenEventLog, handed to the XML serializer by every Xml loader.
        /// </summary>
        private string _logName;

        /// <summary>
        /// Holds the result of the latest bool loader, newest first, and stays null until one has
        /// run. Each loader replaces it with a new list rather than appending to it.
        /// </summary>
        private List<EventLogEntry> _loadedEventLogEntries;

        public int GetEventsCount()
        {
            // Yields 0 both before any load and after a load that matched nothing.
            return _loadedEventLogEntries?.Count ?? 0;
        }

        public DNEventLogEntry GetEventEntry(int index)
        {
            // Negative indexes are rejected with ArgumentException; index 0 is the newest loaded
            // entry because of the descending sort in every loader.
            if (index < 0 || index > _loadedEventLogEntries.Count) throw new ArgumentException("index < 0 || index > _loadedEventLogEntries.Count");
            return _loadedEventLogEntries[index].ToDNEventLogEntry();
        }

        public string GetOpenedLogName()
        {
            // Display name of the log opened by OpenEventLog; _log must already be set.
            return _log.LogDisplayName;
        }

        public string GetEventLogNames()
        {
            // Lists every log on the local machine, not just the opened one; names are joined with
            // CRLF, so logs A and B give "A\r\nB".
            var eventLogs = EventLog.GetEventLogs();
            var list = eventLogs.Select(eventLog => eventLog.Log).ToList();
            return string.Join("\r\n", list);
        }

        public DateTime GetNullDateTime()
        {
            // DateTime.MinValue is the sentinel the date filters test for: passing it as a bound
            // makes those filters match no entries.
            return DateTime.MinValue;
        }

        public bool LoadEventsAll(DNEnumEventLogEntryType severity)
        {
            if (_log == null) throw new Exception("Open an event log before trying to read events from it.");
            // All skips the severity conversion and takes every entry in the log.
            if (severity == DNEnumEventLogEntryType.All)
            {
                _loadedEventLogEntries = new List<EventLogEntry>();
                _loadedEventLogEntries.AddRange(_log.Entries.Cast<EventLogEntry>());
                // Comparing entry2 to entry1 reverses the natural order, so the most recently
                // generated entry lands at index 0.
                _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                // True means at least one entry was loaded; false leaves an empty, not null, list
                // behind.
                return _loadedEventLogEntries.Count > 0;
            }

            // Converts the caller's severity value to EventLogEntryType so it can be tested as
            // flags below.
            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            _loadedEventLogEntries = new List<EventLogEntry>();
            // HasFlag keeps an entry only when all bits of its type are set in levels; for
            // example, levels Error|Warning (3) keeps Error (1) and Warning (2) entries but drops
            // Information (4).
            _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x);
            _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return _loadedEventLogEntries.Count > 0;
        }

        public string LoadEventsAllXml(DNEnumEventLogEntryType severity)
        {
            if (_log == null) throw new Exception("Open an event log before trying to read events from it.");
            if (severity == DNEnumEventLogEntryType.All)
            {
                var list = _log.Entries.Cast<EventLogEntry>().ToList();
                list.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                // Serializes with the opened log name; _loadedEventLogEntries is not touched, so
                // GetEventEntry still sees the previous bool load.
                return list.SerializeEventLogEntiesAsXml(_logName);
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            var entries = (from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x).ToList();
            entries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return entries.SerializeEventLogEntiesAsXml(_logName);
        }

        /// <summary>
        /// Reads _log directly, so OpenEventLog must have succeeded before this call.
        /// </summary>
        public bool LoadEventsDateRange(DateTime startDateTime, DateTime endDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                _loadedEventLogEntries = new List<EventLogEntry>();
                // If either bound equals DateTime.MinValue, the condition is false for every
                // entry, so the list ends empty and the method returns false. Filtering uses
                // TimeWritten through IsInRange, while the sort below uses TimeGenerated.
                _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where startDateTime != DateTime.MinValue && endDateTime != DateTime.MinValue && x.TimeWritten.IsInRange(startDateTime, endDateTime) select x);
                _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return _loadedEventLogEntries.Count > 0;
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            _loadedEventLogEntries = new List<EventLogEntry>();
            // Severity is filtered first; the query then continues over those results with the
            // same date condition as the All branch.
            _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where startDateTime != DateTime.MinValue && endDateTime != DateTime.MinValue && x.TimeWritten.IsInRange(startDateTime, endDateTime) select x);
            _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return _loadedEventLogEntries.Count > 0;
        }

        /// <summary>
        /// Same filters as LoadEventsDateRange, but returns XML and keeps the stored list
        /// unchanged.
        /// </summary>
        public string LoadEventsDateRangeXml(DateTime startDateTime, DateTime endDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                var list = (from EventLogEntry x in _log.Entries where startDateTime != DateTime.MinValue && endDateTime != DateTime.MinValue && x.TimeWritten.IsInRange(startDateTime, endDateTime) select x).ToList();
                list.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return list.SerializeEventLogEntiesAsXml(_logName);
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            var entries = (from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where startDateTime != DateTime.MinValue && endDateTime != DateTime.MinValue && x.TimeWritten.IsInRange(startDateTime, endDateTime) select x).ToList();
            entries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return entries.SerializeEventLogEntiesAsXml(_logName);
        }

        public bool LoadEventsFromDate(DateTime startDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                _loadedEventLogEntries = new List<EventLogEntry>();
                // A MinValue start matches nothing; otherwise an entry passes when IsNewerThan
                // accepts its TimeWritten against the start.
                _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where startDateTime != DateTime.MinValue && x.TimeWritten.IsNewerThan(startDateTime) select x);
                _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return _loadedEventLogEntries.Count > 0;
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            _loadedEventLogEntries = new List<EventLogEntry>();
            _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where startDateTime != DateTime.MinValue && x.TimeWritten.IsNewerThan(startDateTime) select x);
            _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return _loadedEventLogEntries.Count > 0;
        }

        /// <summary>
        /// XML counterpart of LoadEventsFromDate, with the same sentinel rule and newest-first
        /// order.
        /// </summary>
        public string LoadEventsFromDateXml(DateTime startDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                var list = (from EventLogEntry x in _log.Entries where startDateTime != DateTime.MinValue && x.TimeWritten.IsNewerThan(startDateTime) select x).ToList();
                list.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return list.SerializeEventLogEntiesAsXml(_logName);
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            var entries = (from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where startDateTime != DateTime.MinValue && x.TimeWritten.IsNewerThan(startDateTime) select x).ToList();
            entries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return entries.SerializeEventLogEntiesAsXml(_logName);
        }

        public bool LoadEventsLastXDays(int days, DNEnumEventLogEntryType severity)
        {
            if (_log == null) throw new Exception("Open an event log before trying to read events from it.");
            // The cutoff is relative to local now, so days 7 at 12:00 gives 12:00 seven days
            // earlier; this method has no MinValue sentinel.
            var fromDateTime = DateTime.Now.Subtract(TimeSpan.FromDays(days));
            if (severity == DNEnumEventLogEntryType.All)
            {
                _loadedEventLogEntries = new List<EventLogEntry>();
                _loadedEventLogEntries.AddRange(_log.Entries.Cast<EventLogEntry>().Where(x => x.TimeWritten.IsNewerThan(fromDateTime)));
                _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return _loadedEventLogEntries.Count > 0;
            }
            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            _loadedEventLogEntries = new List<EventLogEntry>();
            _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where x.TimeWritten.IsNewerThan(fromDateTime) select x);
            _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return _loadedEventLogEntries.Count > 0;
        }

        public string LoadEventsLastXDaysXml(int days, DNEnumEventLogEntryType severity)
        {
            if (_log == null) throw new Exception("Open an event log before trying to read events from it.");
            // Same cutoff computation as LoadEventsLastXDays, taken at the moment of this call.
            var fromDateTime = DateTime.Now.Subtract(TimeSpan.FromDays(days));
            if (severity == DNEnumEventLogEntryType.All)
            {
                var list = _log.Entries.Cast<EventLogEntry>().Where(x => x.TimeWritten.IsNewerThan(fromDateTime)).ToList();
                list.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return list.SerializeEventLogEntiesAsXml(_logName);
            }
            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            var entries = (from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where x.TimeWritten.IsNewerThan(fromDateTime) select x).ToList();
            entries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return entries.SerializeEventLogEntiesAsXml(_logName);
        }

        public bool LoadEventsToDate(DateTime endDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                _loadedEventLogEntries = new List<EventLogEntry>();
                // A MinValue end matches nothing; otherwise an entry passes when IsOlderThan
                // accepts its TimeWritten against the end.
                _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where endDateTime != DateTime.MinValue && x.TimeWritten.IsOlderThan(endDateTime) select x);
                _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
                return _loadedEventLogEntries.Count > 0;
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            _loadedEventLogEntries = new List<EventLogEntry>();
            _loadedEventLogEntries.AddRange(from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where endDateTime != DateTime.MinValue && x.TimeWritten.IsOlderThan(endDateTime) select x);
            _loadedEventLogEntries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return _loadedEventLogEntries.Count > 0;
        }
        /// <summary>
        /// XML counterpart of LoadEventsToDate, with the same filters and newest-first order.
        /// </summary>
        public string LoadEventsToDateXml(DateTime endDateTime, DNEnumEventLogEntryType severity)
        {
            if (severity == DNEnumEventLogEntryType.All)
            {
                var list = (from EventLogEntry x in _log.Entries where endDateTime != DateTime.MinValue && x.TimeWritten.IsOlderThan(endDateTime) select x).ToList();
                list.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));

                return list.SerializeEventLogEntiesAsXml(_logName);
            }

            var levels = severity.ConvertEnumToEnum<DNEnumEventLogEntryType, EventLogEntryType>();
            var entries = (from EventLogEntry x in _log.Entries where levels.HasFlag(x.EntryType) select x into x where endDateTime != DateTime.MinValue && x.TimeWritten.IsOlderThan(endDateTime) select x).ToList();
            entries.Sort((entry1, entry2) => entry2.TimeGenerated.CompareTo(entry1.TimeGenerated));
            return entries.SerializeEventLogEntiesAsXml(_logName);
        }

        public bool OpenEventLog(string logName)
        {
            // EventLog.SourceExists is asked about the given name; on false, any previously opened
            // log and its name stay in place.
            if (!SourceExists(logName)) return false;

            // Constructing EventLog with only a name targets the local machine.
            _log = new EventLog(logName);
            _logName = logName;
            return true;
        }

        /// <summary>
        /// Passes straight through to EventLog.SourceExists on the local machine.
        /// </summary>
        public bool SourceExists(string name)
        {
            return EventLog.SourceExists(name);
        }
    }
}
