// Stand-in for Mono.Android's Java.Lang and Java.IO types that the library uses; Android.Runtime, Java.Util and
// Java.Interop hold one type each only so that the namespaces that the library's using lines name are there.
namespace Java.Lang
{
	public class Exception : System.Exception
	{
		public Exception(string message = null) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception { }

	public class FileNotFoundException : IOException { }

	public class File
	{
		private readonly string _path;

		public File(string path)
		{
			_path = path;
		}

		/// <summary>
		/// Resolves .. segments, which Java's getAbsolutePath keeps.
		/// </summary>
		public string AbsolutePath => System.IO.Path.GetFullPath(_path);
	}
}

namespace Java.Util
{
	public class UUID { }
}

namespace Java.Interop
{
	public class ExportAttribute : System.Attribute { }
}

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0
	}
}
