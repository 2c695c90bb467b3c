/*
 * Returns the cached assembly, resolving it on first use to the entry assembly or, when there is
 * none, the executing assembly; setting null makes the next call resolve again.
 */
using System.Reflection;

namespace BrilaZo.Assemblur
{
	public static class Library
	{
		public static Assembly CurrentAssembly()
		{
			if (currentAssembly != null)
				return currentAssembly;

			currentAssembly = Assembly.GetEntryAssembly();
			if (currentAssembly != null)
			{
				return currentAssembly;
			}

			currentAssembly = Assembly.GetExecutingAssembly();
			return currentAssembly;
		}

		public static void SetCurrentAssembly(Assembly assembly)
		{
			currentAssembly = assembly;
		}

        #region Class variables

		private static Assembly	currentAssembly;

		#endregion
	}

}
