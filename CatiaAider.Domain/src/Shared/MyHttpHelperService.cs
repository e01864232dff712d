using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CatiaAider.Shared
{
    /// <summary>
    /// JSON over HTTP for the program's web APIs. A call never throws: a failed request or a
    /// refusal comes back as an ApiResponse with IsSuccess false and the reason in Message.
    /// </summary>
    public class MyHttpHelperService
    {
        public static MyHttpHelperService Instance { get; } = new MyHttpHelperService();

        private readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>On success Body holds the answer read as T (an empty answer is a failure).</summary>
        public async Task<ApiResponse> GetAsync<T>(string url)
        {
            try
            {
                using var response = await _client.GetAsync(url);
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) return new ApiResponse(text);
                var body = JsonConvert.DeserializeObject<T>(text);
                return body is null ? new ApiResponse("Empty answer from " + url) : new ApiResponse(true, body);
            }
            catch (Exception ex)
            {
                return new ApiResponse(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>Posts body as JSON; on success Body holds the answer's text.</summary>
        public async Task<ApiResponse> PostAsync(object body, string url)
        {
            try
            {
                using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using var response = await _client.PostAsync(url, content);
                var text = await response.Content.ReadAsStringAsync();
                return response.IsSuccessStatusCode ? new ApiResponse(true, text) : new ApiResponse(text);
            }
            catch (Exception ex)
            {
                return new ApiResponse(ex.Message, ex.StackTrace);
            }
        }
    }
}
