// Windows Forms under Mono (libgdiplus, fontconfig) is not thread-safe: test classes that open forms must not run
// side by side, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
