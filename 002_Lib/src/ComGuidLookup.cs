using Microsoft.Win32;

/// <summary>
/// Names registered for COM class ids: the default value of HKEY_CLASSES_ROOT\CLSID\{id}, or null.
/// </summary>
public static class ComGuidLookup
{
	public static string Resolve(string guid)
	{
		using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + guid))
		{
			return key == null ? null : key.GetValue(null) as string;
		}
	}
}
