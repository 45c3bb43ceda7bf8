/*
 * Contract for HTTP GET, POST and PUT, each returning a typed TResult and taking an optional token
 * that defaults to an empty string.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace WelriRia.Clients.Core.Services.Request
{
    public interface IRequestService
    {
        /// <summary>
        /// 用于发起HTTP 的GET请求 并带回某个TResult类型
        /// </summary>
        /// <typeparam name="TResult">期望返回TResult类型</typeparam>
        /// <param name="uri">请求域名</param>
        /// <param name="token">是否需要授权的token</param>
        /// <returns></returns>
        Task<TResult> GetAsync<TResult>(string uri, string token = "");

        /// <summary>
        /// The single-type overloads send and expect the same type; the two-type overloads let the
        /// request body differ from the result.
        /// </summary>
        Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "");
        Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data, string token = "");

        Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "");
        Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data, string token = "");
    }
}
