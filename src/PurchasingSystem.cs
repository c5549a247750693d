/// <summary>
/// Which store channel a handler serves: a test bench or Google Play on Android.
/// </summary>
public enum PurchasingSystem
{
    TestBench,
    Android_GooglePlay
}
