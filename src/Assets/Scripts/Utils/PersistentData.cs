/*
 * Saves and loads whole text files under Application.persistentDataPath, returning false rather
 * than throwing on errors.
 */
using UnityEngine;
using System.IO;

namespace Assets.Scripts.Utils{
	public static class PersistentData{
		public static bool SaveFile( string path, string text ){
			try{
				// The path is appended with no separator, so callers pass one such as "/save.txt".
				using( StreamWriter sw = new StreamWriter(Application.persistentDataPath + path) ){
					sw.Write(text);
				}
				return true;
			}catch{
				return false;
			}
		}
		
		public static bool LoadFile( string path, out string text ){
			text = string.Empty;
			
			try{
				using( StreamReader sr = new StreamReader( Application.persistentDataPath + path ) ){
					text = sr.ReadToEnd();
				}
				return true;
			}catch(FileNotFoundException){
				return true;
			}catch{
				return false;
			}
		}
	}
}
