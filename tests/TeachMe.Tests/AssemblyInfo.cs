using Xunit;

// Root and the theme loader share the temporary folder and the mouse hook, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
