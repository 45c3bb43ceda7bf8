using System.Collections.Generic;
using System.IO;

namespace WelriRia.Clients.Core.Services.File
{
    public interface IFileService
    {
        /// <summary>
        /// 获取所有内嵌资源的路径
        /// </summary>
        /// <returns></returns>
        List<string> GetEmbeddedResourceNames();

        /// <summary>
        /// 从当前程序集的某个具体路径读取为字符串
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        string ReadStringFromAssemblyEmbeddedResource(string path);

        /// <summary>
        /// 从系统应用自动保存路径下读取文件
        /// 其中系统application data 具体路径参照公共方法
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        string ReadStringFromLocalAppDataFolder(string fileName);
        /// <summary>
        /// 向文档路径写入内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="textToWrite"></param>
        /// <returns></returns>
        bool WriteStringToLocalAppDataFolder(string fileName, string textToWrite);
        /// <summary>
        /// 测试文本是否存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        bool ExistsInLocalAppDataFolder(string fileName);
    }
}
