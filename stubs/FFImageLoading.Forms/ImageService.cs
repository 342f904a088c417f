/*
 * Stand-in for FFImageLoading (Xamarin.FFImageLoading.Forms), which no registry here serves.
 * ImageService loads images: a URL is downloaded for real (and kept in memory), a compiled
 * resource is the platform's own and needs no work here. Decoding and drawing are the
 * renderer's part, so an image asked for as PNG is a blank placeholder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        internal ConcurrentDictionary<string, byte[]> Downloaded { get; } = new ConcurrentDictionary<string, byte[]>();

        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(this, resourceName, null);

        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(this, null, url);
    }
}

namespace FFImageLoading.Work
{
    public interface IDataResolver
    {
    }

    public class TaskParameter
    {
        /// <summary>
        /// A 1 by 1 transparent PNG, the placeholder for any rendered picture.
        /// </summary>
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        readonly ImageService _service;
        readonly string _resource;
        readonly string _url;
        string _cacheKey;

        internal TaskParameter(ImageService service, string resource, string url)
        {
            _service = service;
            _resource = resource;
            _url = url;
        }

        public TaskParameter WithCustomDataResolver(IDataResolver resolver) => this;

        public TaskParameter CacheKey(string key)
        {
            _cacheKey = key;
            return this;
        }

        public Task PreloadAsync() => DownloadOnlyAsync();

        public async Task DownloadOnlyAsync()
        {
            if (_url == null || _service.Downloaded.ContainsKey(_cacheKey ?? _url))
                return;

            using (var client = new HttpClient())
                _service.Downloaded[_cacheKey ?? _url] = await client.GetByteArrayAsync(_url);
        }

        public Task<Stream> AsPNGStreamAsync() => Task.FromResult<Stream>(new MemoryStream(BlankPng));
    }
}
