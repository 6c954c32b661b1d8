using Xunit;

// The forms share one UI thread and answer their modal dialogs with timers: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
