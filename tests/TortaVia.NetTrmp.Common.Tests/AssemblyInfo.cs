using Xunit;

// The tests share one database and the library's process-wide caches.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
