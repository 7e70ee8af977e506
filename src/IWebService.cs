/*
 * Base for request-handling services, each holding its TransProp configuration and an optional
 * IPackage. ProcessPost unwraps the request with DePackage, passes the result to the subclass's
 * DoWork, and wraps the reply with GetPackage. When no package is set, DoWork receives and returns
 * the raw text.
 */
namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 所有外部Service的基类
    /// </summary>
    public abstract class IWebService
    {
        /// <summary>
        /// 配置信息
        /// </summary>
        protected TransProp transProp = null;

        protected IPackage package = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="transProp"></param>
        /// <param name="package"></param>
        public IWebService(TransProp transProp, IPackage package)
        {
            this.transProp = transProp;
            this.package = package;
        }


        /// <summary>
        /// 需要实现的DoWork方法
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public abstract string  DoWork(string request);


        public virtual string GetUrl()
        {
            // When the configuration comes from DBConfigLoader, this is ServiceIp and URL
            // concatenated.
            return transProp.url;
        }

        public virtual string ProcessPost(string request)
        {
            string result = string.Empty;
            //1：不同的通讯机制，解析不同的数据包和实体字段配置
            if (package != null)
            {
                // The package receives the same transProp in both directions, so its field mapping
                // is chosen by the interface configuration.
                string strDataMapFordoWork = package.DePackage(request, transProp);
            
                //3:调用子类的doWork方法
                string response = DoWork(strDataMapFordoWork);

                result = package.GetPackage(response, transProp); 
            }
            else
            {
                result = DoWork(request);
            }
            return result;
        }

    }
}
