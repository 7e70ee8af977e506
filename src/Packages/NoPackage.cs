/*
 * Passes data through unchanged in both directions, so ProcessPost effectively hands requests
 * straight to DoWork.
 */
using Util;

namespace RFInterfaceLib.Packages
{
	/// <summary>
	/// 不做任何打包和解包处理的处理类
	/// </summary>
	public class NoPackage : IPackage
	{
		public NoPackage(string key)
			: base(key)
		{
		}

		public override string GetPackage(string data, TransProp transProp)
		{
			return data;
		}

		public override string DePackage(string data, TransProp transProp)
		{
			return data;
		}
	}
}
