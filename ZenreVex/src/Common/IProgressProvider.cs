using System;

namespace ZenreVex.Common
{
    // Source of a long operation's progress; ProgressViewModel reads it while the operation runs,
    // from Started to Finished.
    public interface IProgressProvider
    {
        string ProgressDetails { get; }

        string CurrentOperationDescription { get; }

        double ProgressPercents { get; }

        bool PerformingProgresslessOperation { get; }

        TimeSpan ElapsedTime { get; }

        event Action Started;

        event Action Finished;
    }
}
