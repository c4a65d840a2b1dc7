using Xunit;

// The tests set process-wide state (Core.SawType, the application-data folder), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
