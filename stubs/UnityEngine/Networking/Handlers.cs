// Stand-in for the UnityEngine.Networking upload and download handlers (Unity engine).
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] payload;
    }

    /// <summary>Sends the given bytes as the request body.</summary>
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }

    public class DownloadHandler
    {
        internal byte[] received;

        /// <summary>The response body as UTF-8 text.</summary>
        public string text
        {
            get { return received == null ? null : Encoding.UTF8.GetString(received); }
        }
    }

    /// <summary>Keeps the response body in memory.</summary>
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer()
        {
        }
    }
}
