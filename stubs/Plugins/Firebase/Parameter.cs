// Stand-in for Firebase Analytics' Parameter (service not available here): a named event value.
namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string _name;
        readonly object _value;

        public Parameter(string parameterName, string parameterValue)
        {
            _name = parameterName;
            _value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            _name = parameterName;
            _value = parameterValue;
        }

        public override string ToString()
        {
            return _name + "=" + _value;
        }
    }
}
