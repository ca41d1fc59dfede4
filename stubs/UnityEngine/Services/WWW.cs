// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request (GET, or POST with a body) made
// with HttpClient. Every request goes to the machine named by SNAKEBALLS_HTTP (e.g. 127.0.0.1:8089),
// keeping the URL's path and query; when it is unset, the request fails on the next frame with "no network"
// and nothing leaves the machine. A coroutine that yields a WWW waits until isDone.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly Task<Result> request;
        // As in Unity, a request is never done in the frame that made it.
        private readonly int startFrame = Time.frameCount;
        private Texture2D madeTexture;

        private class Result
        {
            public byte[] body = new byte[0];
            public string error;
        }

        public WWW(string url)
        {
            request = Send(url, null);
        }

        public WWW(string url, byte[] postData)
        {
            request = Send(url, postData ?? new byte[0]);
        }

        public bool isDone
        {
            get { return request.IsCompleted && Time.frameCount > startFrame; }
        }

        // null while running and on success.
        public string error
        {
            get { return isDone ? request.Result.error : null; }
        }

        private byte[] bytes
        {
            get { return isDone ? request.Result.body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // The answer read as an image (a plain texture of its size); null while running.
        public Texture2D texture
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                if (madeTexture == null)
                {
                    madeTexture = Texture2D.FromBytes(bytes);
                }
                return madeTexture;
            }
        }

        private static Task<Result> Send(string url, byte[] postData)
        {
            string host = Environment.GetEnvironmentVariable("SNAKEBALLS_HTTP");
            if (string.IsNullOrEmpty(host))
            {
                return Task.FromResult(new Result { error = "no network" });
            }
            Uri target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target) || !Uri.TryCreate("http://" + host + target.PathAndQuery, UriKind.Absolute, out target))
            {
                return Task.FromResult(new Result { error = "bad URL: " + url });
            }
            return Fetch(target, postData);
        }

        private static async Task<Result> Fetch(Uri target, byte[] postData)
        {
            Result result = new Result();
            try
            {
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await client.GetAsync(target).ConfigureAwait(false);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await client.PostAsync(target, content).ConfigureAwait(false);
                }
                result.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result.error = e.Message;
            }
            return result;
        }
    }
}
