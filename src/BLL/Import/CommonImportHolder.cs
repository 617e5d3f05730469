/*
 * Keeps one process-wide registry of ICommonImport handlers keyed by MoudleId, shared by all
 * callers through a concurrent dictionary.
 */
using System.Collections.Concurrent;

namespace TortaVia.NetTrmp.Common.BLL.Import
{
    public class CommonImportHolder
    {
        private static readonly ConcurrentDictionary<int, ICommonImport> dicImportEntries = new ConcurrentDictionary<int, ICommonImport>();

        public static void Add(ICommonImport commonImport)
        {
            if (commonImport == null)
            {
                return;
            }

            // A null handler is ignored, and a later handler with the same MoudleId replaces the
            // earlier one.
            dicImportEntries.AddOrUpdate(commonImport.MoudleId, (a) => commonImport, (a, b) => commonImport);
        }

        public static ICommonImport Get(int moudleId)
        {
            // Throws KeyNotFoundException when no handler was added for this id.
            return dicImportEntries[moudleId];
        }
    }
}
