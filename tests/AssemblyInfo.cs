/* The game and its engine stand-in are one static world: tests run one at a time. */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
