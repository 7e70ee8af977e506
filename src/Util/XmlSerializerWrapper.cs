/*
 * Each construction rereads the file, since nothing is cached. Entity is null after any failure,
 * whether a missing file, malformed XML or a type mismatch, and each failure is also logged as an
 * error.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Util
{
    /// <summary>
    /// 从程序目录下以类型命名的 xml 文件（如 XmlConfig.xml）反序列化出实体，文件缺失或有误时为 null
    /// </summary>
    public class XmlSerializerWrapper<T> where T : class
    {
        public T Entity { get; private set; }

        public XmlSerializerWrapper()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, typeof(T).Name + ".xml");
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    Entity = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("加载文件" + path + "异常" + ex.Message);
            }
        }
    }
}
