using Xunit;

// The library keeps its state in statics (AppConfig, Translator, Notifier, ScanReporter): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
