// Stand-in for the QFSW.QC.Actions and QFSW.QC.Utilities namespaces (Quantum Console, absent): src only imports them.
namespace QFSW.QC.Actions
{
    internal static class QcActionsPlaceholder
    {
    }
}

namespace QFSW.QC.Utilities
{
    public static class LoggingUtility
    {
    }
}
