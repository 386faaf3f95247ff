// Stand-in for jdbutilb.exe, the database server's batch database utility (part of the server, a
// host that can't be had). BrasaTec.Common's JdbUtilb runs its two restore steps:
//   path=… ini=… restoreJournals journalsPath="…" firstJournal=N lastJournal=M
//   path=… ini=… restoreDb backupPath="…" lastJournal=N restoreBackupInfo=B makeDemo=B server=singleUser
// The engine's own recovery is not rebuilt: restoreJournals checks that the backup's journals
// db<N>.log from first to last are there and copies them into the deploy folder's journals folder;
// restoreDb copies the backup's database files (the top-level files, _control.dat included) into the
// deploy folder. Exit code 0 on success, 1 on a missing folder or file, 2 on an unknown action.
using System;
using System.IO;
using System.Linq;

namespace JadeServerExes
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var named = Args.Parse(args);
            if (!named.TryGetValue("path", out var path) || !Directory.Exists(path))
                return 1;
            if (args.Any(a => a.Equals("restoreJournals", StringComparison.OrdinalIgnoreCase)))
                return RestoreJournals(path, named);
            if (args.Any(a => a.Equals("restoreDb", StringComparison.OrdinalIgnoreCase)))
                return RestoreDb(path, named);
            return 2;
        }

        private static int RestoreJournals(string deployPath, System.Collections.Generic.Dictionary<string, string> named)
        {
            if (!named.TryGetValue("journalsPath", out var journals) || !Directory.Exists(journals))
                return 1;
            int.TryParse(named.TryGetValue("firstJournal", out var first) ? first : "0", out var firstJournal);
            int.TryParse(named.TryGetValue("lastJournal", out var last) ? last : "0", out var lastJournal);
            var target = Path.Combine(deployPath, "journals");
            Directory.CreateDirectory(target);
            for (var n = firstJournal; n <= lastJournal && n > 0; n++)
            {
                var journal = Path.Combine(journals, "db" + n + ".log");
                if (!File.Exists(journal))
                    return 1;
                File.Copy(journal, Path.Combine(target, Path.GetFileName(journal)), true);
            }
            Args.AppendLog(deployPath, "jdbutilb.log", $"{DateTime.Now:yyyy/MM/dd HH:mm:ss} restoreJournals {firstJournal}-{lastJournal}");
            return 0;
        }

        private static int RestoreDb(string deployPath, System.Collections.Generic.Dictionary<string, string> named)
        {
            if (!named.TryGetValue("backupPath", out var backup) || !File.Exists(Path.Combine(backup, "_control.dat")))
                return 1;
            foreach (var file in Directory.GetFiles(backup))
                File.Copy(file, Path.Combine(deployPath, Path.GetFileName(file)), true);
            named.TryGetValue("makeDemo", out var makeDemo);
            Args.AppendLog(deployPath, "jdbutilb.log", $"{DateTime.Now:yyyy/MM/dd HH:mm:ss} restoreDb {backup} makeDemo={makeDemo}");
            return 0;
        }
    }
}
