using Xunit;

// libgdiplus under Mono is not safe for drawing from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
