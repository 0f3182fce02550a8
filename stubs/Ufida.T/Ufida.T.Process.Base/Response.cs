// Stand-in for Ufida.T.Process.Base.Response, which no part holds: what a processor's Execute answers (its Result).
namespace Ufida.T.Process.Base
{
    public class Response
    {
        public object Result { get; set; }
    }
}
