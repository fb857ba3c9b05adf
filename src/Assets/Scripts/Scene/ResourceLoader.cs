/*
 * Downloads an asset bundle from a server whose host comes from the PROGRAM_SERVER environment
 * variable or a fixed fallback, showing progress on a slider. It then builds a second bundle in
 * memory from a text asset with its first byte removed and loads the "Load" scene. Download errors
 * are only logged.
 */
using UnityEngine;
using System.Collections;

public class ResourceLoader : MonoBehaviour {

	private string PathURL {
		get{
			return "http://"+(System.Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? "203.0.113.10")+":8008/download/";
		}
	}

	public UISlider slider;
	IEnumerator Start() {

		WWW download = WWW.LoadFromCacheOrDownload(PathURL + "text.assetbundle",0);
		while (!download.isDone) {
			slider.value=download.progress;
			yield return new WaitForEndOfFrame();
		}
		slider.value=1f;

		yield return download;

		if (download.error == null) {
			//byte[]读取 
			byte[] data = (download.assetBundle.Load("text",typeof(TextAsset)) as TextAsset).bytes;
			//byte[]转换成AssetBundle 
			var acr = AssetBundle.CreateFromMemory(Decryption(data));
			yield return acr;

			Application.LoadLevel("Load");
		} else {
			Debug.Log(download.error);
		}
	}

	/// <summary>
	/// Returns a copy of data without its first byte, so data must hold at least one byte.
	/// </summary>
	private byte[] Decryption(byte[] data){
		Debug.Log("Length = " + data.Length);
		byte[] real = new byte[data.Length-1];
		System.Buffer.BlockCopy(data, 1, real, 0, real.Length);
		return real;
	}
}
