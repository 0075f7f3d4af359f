// Stand-in for Unity's UnityEngine.Assertions.Assert (engine not available here).
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message) : base(message) { }
    }

    /// <summary>Throws AssertionException when a check fails, as Unity does with raiseExceptions on.</summary>
    public static class Assert
    {
        static void Fail(string what, string message)
        {
            throw new AssertionException(what + (null != message ? " " + message : string.Empty));
        }

        public static void IsTrue(bool condition, string message = null) { if (!condition) { Fail("Value was False", message); } }
        public static void IsNotNull<T>(T value, string message = null) where T : class { if (null == value) { Fail("Value was Null", message); } }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) { Fail("Values are not equal. Expected: " + expected + " == " + actual, message); } }
    }
}
