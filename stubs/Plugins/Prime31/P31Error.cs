// Stand-in for Prime31's P31Error (plug-in not available here): an error a plug-in answers with.
namespace Prime31
{
    public class P31Error
    {
        public string message;
        public string domain;
        public int code;

        public P31Error(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return string.Format("<P31Error> message: {0}, domain: {1}, code: {2}", message, domain, code);
        }
    }
}
