using Xunit;

// The tests open windows and serial lines; one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
