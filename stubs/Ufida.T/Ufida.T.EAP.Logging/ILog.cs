// Stand-in for Ufida.T.EAP.Logging.ILog, the platform's logger.
namespace Ufida.T.EAP.Logging
{
    public interface ILog
    {
        void Info(object message);

        void Warn(object message);

        void Warn(object message, System.Exception exception);

        void Error(object message);

        void Error(object message, System.Exception exception);
    }
}
