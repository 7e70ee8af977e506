/*
 * A false result from InterfaceConfigInfo.Start prints a message and exits with code 1; otherwise
 * Main sleeps with an infinite timeout and never returns.
 */
using System;
using System.Threading;
using RFInterfaceLib;

namespace Example
{
    /// <summary>
    /// 宿主程序的部分：启动接口库并保持运行，直到进程被结束
    /// </summary>
    class Program
    {
        static void Main()
        {
            if (!InterfaceConfigInfo.Start())
            {
                Console.WriteLine("接口启动失败，详见 Log 目录");
                Environment.Exit(1);
            }
            Console.WriteLine("接口已启动");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
