using System.IO;
using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Files on the device: images saved as PNG and read back.
	/// </summary>
	public static class FileUtils
	{
		/// <summary>
		/// Deletes the file when it exists.
		/// </summary>
		public static void Delete(string filePath)
		{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

		public static void DeleteFile(string filePath)
		{
			Delete(filePath);
		}

		public static void SaveImage(Texture2D texture, string filePath)
		{
			File.WriteAllBytes(filePath, texture.EncodeToPNG());
		}

		/// <summary>
		/// Null when the file does not exist.
		/// </summary>
		public static Texture2D LoadImage(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return null;
			}

			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(filePath));
			return texture;
		}

		/// <summary>
		/// An image from a file under Application.persistentDataPath.
		/// </summary>
		public static Texture2D LoadPersistentDataImage(string fileName)
		{
			return LoadImage(Path.Combine(Application.persistentDataPath, fileName));
		}
	}
}
