using System.IO;

namespace FendaTo.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Static file helpers. The instance exists only to run loading coroutines.
    /// </summary>
    public class FileManager : MonoBehaviour
    {
        public delegate void TextureCallback(Texture2D texture);
        public delegate void AudioCallback(AudioClip audio);

        #region Fields

        private const string DIR_CUSTOM = "Custom";

        public const string FilePrefix = "file://";

        /// <summary>
        /// Created on first use and kept across scene loads.
        /// </summary>
        private static FileManager instance;

        #endregion

        #region Properties

        private static FileManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Created lazily and kept across scene loads, so loads keep running after a
                    // scene change.
                    instance = new GameObject("_FileManager").AddComponent<FileManager>();
                    DontDestroyOnLoad(instance.gameObject);
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the root drive path of the device.
        /// </summary>
        /// <value>The root drive path.</value>
        public static string RootDrivePath
        {
            get
            {
                var path = Application.dataPath;
                // Keeps everything up to and including the first '/', so "C:/Game/Data" gives
                // "C:/". If there is no '/', the result is empty.
                path = path.Substring(0, path.IndexOf('/') + 1);
                return path;
            }
        }

        /// <summary>
        /// Gets the data path of the game files.
        /// </summary>
        /// <value>The data path.</value>
        public static string DataPath
        {
            get
            {
                return Application.dataPath + System.IO.Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Gets the path of the device where save files are written.
        /// </summary>
        /// <value>The data path.</value>
        public static string PersistentDataPath
        {
            get
            {
                return Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Gets the Custom folder inside the game's data folder, creating it if needed.
        /// </summary>
        /// <value>The custom folder path.</value>
        public static string CustomPath
        {
            get
            {
                // Reading this property may create the folder on disk.
                if (!DirectoryExists(DataPath + DIR_CUSTOM))
                    CreateDirectory(DataPath + DIR_CUSTOM);

                return DataPath + DIR_CUSTOM + System.IO.Path.DirectorySeparatorChar;
            }
        }

        public static char SeparatorChar
        {
            get { return System.IO.Path.DirectorySeparatorChar; }
        }

        #endregion

        #region Methods

        #region Interface

        /// <summary>
        /// Checks at the given path for a file, returns true if a file is found.
        /// </summary>
        /// <returns><c>true</c>, if exists was filed, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        public static bool FileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// Checks to see if a directory exists at the given path.
        /// </summary>
        /// <returns><c>true</c>, if a directory exists at path, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        public static bool DirectoryExists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        /// <summary>
        /// Checks to see if a file has a given extentions at a path.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="extention">Extention.</param>
        public static bool HasExtention(string path, string extention)
        {
            // Only existing files match, and the comparison includes the dot and is
            // case-sensitive, as in ".txt".
            if (FileExists(path))
                return System.IO.Path.GetExtension(path) == extention;
            else
                return false;
        }

        /// <summary>
        /// Checks for a directory at a given path.
        /// </summary>
        /// <returns><c>true</c>, if at path was found, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        public static bool DirectoryAtPath(string path)
        {
            if (System.IO.Directory.Exists(path))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Reads the file bytes.
        /// </summary>
        /// <returns>The file bytes.</returns>
        /// <param name="path">Path.</param>
        public static byte[] ReadFileBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }

        /// <summary>
        /// Combines two strings together to create a path.
        /// </summary>
        /// <returns>The combined path.</returns>
        /// <param name="path1">Path1.</param>
        /// <param name="path2">Path2.</param>
        public static string PathCombine(string path1, string path2)
        {
            return System.IO.Path.Combine(path1, path2);
        }

        /// <summary>
        /// Reads a file at the given path and returns its content as a string.
        /// </summary>
        /// <returns>The file's contents.</returns>
        /// <param name="path">Path of file.</param>
        public static string ReadFile(string path)
        {
            // Read errors throw before Close, which leaves the stream open.
            System.IO.StreamReader stream = System.IO.File.OpenText(path);
            string str = stream.ReadToEnd();
            stream.Close();
            return str;
        }

        /// <summary>
        /// Reads the file at the provided path and decrypts its content. (uses custom encryption)
        /// </summary>
        /// <returns>The file string.</returns>
        /// <param name="path">Path.</param>
        public static string ReadEncryptedFile(string path)
        {
            // The parameterless overloads all use 349; reads and writes must use the same value or
            // the text will not round-trip.
            return ReadEncryptedFile(path, 349);
        }

        /// <summary>
        /// Reads the file at the provided path and decrypts its content. (uses custom encryption)
        /// </summary>
        /// <returns>The file string.</returns>
        /// <param name="path">Path.</param>
        /// <param name="encryption">Encryption.</param>
        public static string ReadEncryptedFile(string path, int encryption)
        {
            System.IO.StreamReader stream = System.IO.File.OpenText(path);
            string val = stream.ReadToEnd();
            stream.Close();
            // The same call is used for writing, so the transform must be its own inverse.
            return Encryptor.EncryptDecrypt(val, encryption);
        }

        /// <summary>
        /// Reads the audio file at path and converts the byte array into an AudioClip.
        /// </summary>
        /// <returns>The audio clip.</returns>
        /// <param name="path">The path where the audio file is.</param>
        public static AudioClip ReadAudioFile(string path)
        {
            var bytes = ReadFileBytes(path);
            var floatArr = ConvertByteToFloat(bytes);
            // Treats the whole file as raw mono 16-bit PCM at 44100 Hz. Any header bytes are
            // played as samples.
            var audioClip = AudioClip.Create(GetFileNameWithoutExtention(path), floatArr.Length, 1, 44100, false);
            audioClip.SetData(floatArr, 0);
            return audioClip;
        }

        /// <summary>
        /// Converts the byte array to float.
        /// </summary>
        /// <returns>The byte to float.</returns>
        /// <param name="array">The byte array to convert.</param>
        public static float[] ConvertByteToFloat(byte[] array)
        {
            // Two bytes per sample; an odd final byte is dropped.
            float[] floatArr = new float[array.Length / 2];

            for (int i = 0; i < floatArr.Length; i++)
            {
                // Little-endian on common platforms. Dividing by 32768 maps -32768..32767 to
                // -1..just under 1.
                floatArr[i] = BitConverter.ToInt16(array, i * 2) / 32768.0f;
            }

            return floatArr;
        }

        /// <summary>
        /// Gets the create time of a file as utc.
        /// </summary>
        /// <returns>The file create time.</returns>
        /// <param name="path">A path point to a file.</param>
        public static DateTime GetFileCreateTimeUtc(string path)
        {
            return System.IO.File.GetCreationTimeUtc(path);
        }

        /// <summary>
        /// Gets the create time of a file.
        /// </summary>
        /// <returns>The file create time.</returns>
        /// <param name="path">A path point to a file.</param>
        public static DateTime GetFileCreateTime(string path)
        {
            return System.IO.File.GetCreationTime(path);
        }

        /// <summary>
        /// Sets the create time of a file as utc.
        /// </summary>
        /// <param name="path">A path point to a file.</param>
        /// <param name="createTime">Time the file was created at.</param>
        public static void SetFileCreateTimeUtc(string path, DateTime createTime)
        {
            System.IO.File.SetCreationTimeUtc(path, createTime);
        }

        /// <summary>
        /// Sets the create time of a file.
        /// </summary>
        /// <param name="path">A path point to a file.</param>
        /// <param name="createTime">Time the file was created at.</param>
        public static void SetFileCreateTime(string path, DateTime createTime)
        {
            System.IO.File.SetCreationTime(path, createTime);
        }
        
        /// <summary>
        /// Gets the time the file was last written to as utc.
        /// </summary>
        /// <returns>The write time.</returns>
        /// <param name="path">Path.</param>
        public static DateTime GetFileWriteTimeUtc(string path)
        {
            return System.IO.File.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// Gets the time the file was last written to.
        /// </summary>
        /// <returns>The write time.</returns>
        /// <param name="path">Path.</param>
        public static DateTime GetFileWriteTime(string path)
        {
            return System.IO.File.GetLastWriteTime(path);
        }

        /// <summary>
        /// Sets the time the file was last written to as utc.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="writeTime">Time the file was last written to.</param>
        public static void SetFileWriteTimeUtc(string path, DateTime writeTime)
        {
            System.IO.File.SetLastWriteTimeUtc(path, writeTime);
        }

        /// <summary>
        /// Sets the time the file was last written to.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="writeTime">Time the file was last written to.</param>
        public static void SetFileWriteTime(string path, DateTime writeTime)
        {
            System.IO.File.SetLastWriteTime(path, writeTime);
        }

        /// <summary>
        /// Gets the time the file was last accessed as utc.
        /// </summary>
        /// <returns>The access time.</returns>
        /// <param name="path">Path.</param>
        public static DateTime GetFileAccessTimeUtc(string path)
        {
            return System.IO.File.GetLastAccessTimeUtc(path);
        }

        /// <summary>
        /// Gets the time the file was last accessed.
        /// </summary>
        /// <returns>The access time.</returns>
        /// <param name="path">Path.</param>
        public static DateTime GetFileAccessTime(string path)
        {
            return System.IO.File.GetLastAccessTime(path);
        }

        /// <summary>
        /// Sets the time the file was last accessed as utc.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="accessTime">The time the file was last accessed.</param>
        public static void SetFileAccessTimeUtc(string path, DateTime accessTime)
        {
            System.IO.File.SetLastAccessTimeUtc(path, accessTime);
        }

        /// <summary>
        /// Sets the time the file was last accessed.
        /// </summary>
        /// <param name="path">A file path.</param>
        /// <param name="accessTime">The time the file was last accessed.</param>
        public static void SetFileAccessTime(string path, DateTime accessTime)
        {
            System.IO.File.SetLastAccessTime(path, accessTime);
        }

        /// <summary>
        /// Gets the file names in a directory.
        /// </summary>
        /// <returns>The file names.</returns>
        /// <param name="directoryPath">Directory path.</param>
        public static string[] GetFileNames(string directoryPath)
        {
            return GetFileNames(directoryPath, true);
        }

        /// <summary>
        /// Gets the file names in a directory.
        /// </summary>
        /// <returns>The file names.</returns>
        /// <param name="directoryPath">Directory path.</param>
        /// <param name="withExtentions">If set to <c>true</c> include extentions.</param>
        public static string[] GetFileNames(string directoryPath, bool withExtentions)
        {
            // Returns names only, without directory parts, in the same order as GetFiles.
            var filePaths = GetFiles(directoryPath);
            var fileNames = new string[filePaths.Length];

            for (int i = 0; i < filePaths.Length; i++)
            {
                if(withExtentions)
                    fileNames[i] = GetFileName(filePaths[i]);
                else
                    fileNames[i] = GetFileNameWithoutExtention(filePaths[i]);
            }

            return fileNames;
        }

        /// <summary>
        /// Gets a file at the given path.
        /// </summary>
        /// <returns>The file path.</returns>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="fileName">The file to find.</param>
        public static string GetFile(string directoryPath, string fileName, params string[] acceptedExtentions)
        {
            return GetFile(directoryPath, fileName, false, acceptedExtentions);
        }

        /// <summary>
        /// fileName may contain wildcards. When createIfNull is set and nothing matches, an empty
        /// file is created and its path returned, even if its extension is not accepted.
        /// </summary>
        public static string GetFile(string directoryPath, string fileName, bool createIfNull, params string[] acceptedExtentions)
        {
            if (acceptedExtentions.Length > 0)
            {
                // Only the first match with an accepted extension is returned, or an empty string
                // when none matches.
                var check = System.IO.Directory.GetFiles(directoryPath, fileName);

                if(check.Length == 0 && createIfNull)
                {
                    WriteFile(string.Empty, directoryPath + SeparatorChar + fileName);
                    return directoryPath + SeparatorChar + fileName;
                }

                var retArr = new List<string>();

                for (int i = 0; i < check.Length; i++)
                {
                    for (int j = 0; j < acceptedExtentions.Length; j++)
                    {
                        if (acceptedExtentions[j] == GetFileExtention(check[i]))
                        {
                            retArr.Add(check[i]);
                            break;
                        }
                    }
                }

                return retArr.Count > 0 ? retArr[0] : string.Empty;
            }
            else
            {
                // Directory.GetFiles runs twice here, so a file added or removed between the two
                // calls can change the result.
                return System.IO.Directory.GetFiles(directoryPath, fileName).Length > 0 ? System.IO.Directory.GetFiles(directoryPath, fileName)[0] : string.Empty;
            }
        }

        /// <summary>
        /// Gets the file paths in a directory.
        /// </summary>
        /// <returns>The file paths.</returns>
        /// <param name="directoryPath">Directory path.</param>
        public static string[] GetFiles(string directoryPath, params string[] acceptedExtentions)
        {
            // Extensions must include the dot, as in ".png", and match case exactly.
            if (acceptedExtentions.Length > 0)
            {
                var check = System.IO.Directory.GetFiles(directoryPath);
                var retArr = new List<string>();

                for (int i = 0; i < check.Length; i++)
				{
					for (int j = 0; j < acceptedExtentions.Length; j++)
					{
						if (acceptedExtentions [j] == GetFileExtention (check [i])) 
						{
							retArr.Add (check [i]);
							break;
						}
					}
				}

                return retArr.ToArray();
            }
            else
            {
                return System.IO.Directory.GetFiles(directoryPath);
            }
        }

        /// <summary>
        /// Gets the directories at a given path.
        /// </summary>
        /// <returns>The directories.</returns>
        /// <param name="directoryPath">Directory path.</param>
        public static string[] GetDirectories(string directoryPath)
        {
            return System.IO.Directory.GetDirectories(directoryPath);
        }

		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <returns>The items.</returns>
		/// <param name="directoryPath">Directory path.</param>
		/// <param name="acceptedExtentions">Accepted extentions.</param>
		public static string[] GetItems(string directoryPath, params string[] acceptedExtentions)
		{
            // Directories come first, then the filtered files.
            var directory = GetDirectories(directoryPath);
            var files = GetFiles(directoryPath, acceptedExtentions);

            string[] combinedPaths = new string[directory.Length + files.Length];
            directory.CopyTo(combinedPaths, 0);
            files.CopyTo(combinedPaths, directory.Length);

            return combinedPaths;
		}

        /// <summary>
        /// Gets the name of the file at a path.
        /// </summary>
        /// <returns>The file name.</returns>
        /// <param name="path">Path.</param>
        public static string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(path);
        }

        /// <summary>
        /// Gets the name of the file at a path without the extentions.
        /// </summary>
        /// <returns>The file name without extention.</returns>
        /// <param name="path">Path.</param>
        public static string GetFileNameWithoutExtention(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Gets the extention of the file at a path. Returns an empty string if no file exists there.
        /// </summary>
        /// <returns>The file extention.</returns>
        /// <param name="path">Path.</param>
        public static string GetFileExtention(string path)
        {
            // Returns an empty string for paths with no file, unlike Path.GetExtension.
            if (FileExists(path))
                return System.IO.Path.GetExtension(path);
            else
                return string.Empty;
        }

        /// <summary>
        /// Overwrites the content of the given path with the content paramater.
        /// </summary>
        /// <param name="content">Content.</param>
        /// <param name="path">Path.</param>
        public static void WriteFile(string content, string path)
        {
            // Creates or truncates the file, written as UTF-8.
            System.IO.StreamWriter stream = System.IO.File.CreateText(path);
            stream.Write(content);
            stream.Close();
        }

        /// <summary>
        /// Writes the content to the end of the file path.
        /// </summary>
        /// <param name="content">Content.</param>
        /// <param name="path">Path.</param>
        public static void WriteToFile(string content, string path)
        {
            System.IO.StreamWriter stream = System.IO.File.AppendText(path);
            stream.Write(content);
            stream.Close();
        }

        /// <summary>
        /// Encrypts the provided text, then writes it to a file at the provided path.
        /// </summary>
        /// <param name="content">String to be written to the file.</param>
        /// <param name="path">Path to the file.</param>
        public static void WriteEncryptedFile(string content, string path)
        {
            WriteEncryptedFile(content, path, 349);
        }

        /// <summary>
        /// Encrypts the provided text, then writes it to a file at the provided path. 
        /// </summary>
        /// <param name="content">String to be written to the file.</param>
        /// <param name="path">Path to the file.</param>
        /// <param name="encryption">Encryption method.</param>
        public static void WriteEncryptedFile(string content, string path, int encryption)
        {
            System.IO.StreamWriter stream = System.IO.File.CreateText(path);
            content = Encryptor.EncryptDecrypt(content, encryption);
            stream.Write(content);
            stream.Close();
        }

        /// <summary>
        /// Encrypts the provided text, then writes it to the end of a file at the provided path.
        /// </summary>
        /// <param name="content">String to be written to the file.</param>
        /// <param name="path">Path to the file.</param>
        public static void WriteToEncryptedFile(string content, string path)
        {
            WriteToEncryptedFile(content, path, 349);
        }

        /// <summary>
        /// Encrypts the provided text, then writes it to the end of a file at the provided path. 
        /// </summary>
        /// <param name="content">String to be written to the file.</param>
        /// <param name="path">Path to the file.</param>
        /// <param name="encryption">Encryption method.</param>
        public static void WriteToEncryptedFile(string content, string path, int encryption)
        {
            // Each appended chunk is transformed on its own, so reading the whole file back
            // decodes correctly only if the transform works character by character.
            System.IO.StreamWriter stream = System.IO.File.AppendText(path);
            content = Encryptor.EncryptDecrypt(content, encryption);
            stream.Write(content);
            stream.Close();
        }

        /// <summary>
        /// Creates the directory at the given path.
        /// </summary>
        /// <param name="path">Path.</param>
        public static void CreateDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the file or directory at the given path.
        /// </summary>
        /// <param name="path">Path.</param>
        public static void Delete(string path)
        {
            // Directory.Delete without recursion throws when the directory is not empty.
            if (DirectoryAtPath(path))
                System.IO.Directory.Delete(path);
            else
                System.IO.File.Delete(path);
        }

        /// <summary>
        /// Loads a texture into the game at the given path.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="onSuccess">Callback with the loaded texture.</param>
        public static void LoadTexture(string path, TextureCallback onSuccess)
        {
            // Completes asynchronously. The callback runs on a later frame.
            Instance.StartCoroutine(Instance.LoadTextureCoroutine(path, onSuccess));
        }

        /// <summary>
        /// Loads an AudioClip into the game at the given path.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="onSuccess">Callback with the loaded audio clip.</param>
        public static void LoadAudio(string path, AudioCallback onSuccess)
        {
            Instance.StartCoroutine(Instance.LoadAudioCoroutine(path, onSuccess));
        }

        #endregion

        private IEnumerator LoadTextureCoroutine(string path, TextureCallback onSuccess)
        {
            var www = new WWW(FilePrefix + path);
            yield return www;

            // Runs even when loading failed, so the texture may be a placeholder rather than the
            // file's image.
            if (onSuccess != null) onSuccess(www.texture);
        }

        private IEnumerator LoadAudioCoroutine(string path, AudioCallback onSuccess)
        {
            var www = new WWW(FilePrefix + path);
            yield return www;

            if (onSuccess != null) onSuccess(www.audioClip);
        }

        #endregion
    }
}
