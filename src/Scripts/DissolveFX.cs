/*
 * Reveals a texture block by block. Start saves each pixel's alpha and zeroes them all. A
 * coroutine then restores batch random blocks of a blockA by blockB grid every interval of real
 * time until none are left, and then destroys the component. OnDestroy restores every saved alpha,
 * so the texture ends fully shown even if the reveal stops early.
 */
using UnityEngine;
using System.Collections;

public class DissolveFX : MonoBehaviour {

	public Texture2D texture;
	public int blockA = 10;
	public int blockB = 10;
	public float interval = 0.1f;
	public int batch =20;
	private byte[] alphas;
	private Color32[] datas;
	private int w , h ;
	private float dx , dy ;
	private int[] blocks;
	private int bLength;

	// Use this for initialization
	void Start () {
		w = texture.width;
		h = texture.height;
		// This is integer division: a width of 105 with blockA 10 gives dx 10. The last 5 columns
		// then fall outside every block and get their alpha back only in OnDestroy.
		dx = w / blockA;
		dy = h / blockB;
		datas = texture.GetPixels32();
		alphas = new byte[datas.Length];
		for(int i = 0 ; i < datas.Length ; i ++){
			alphas[i] = datas[i].a;
			datas[i].a = 0;
		}
		texture.SetPixels32(datas);
		texture.Apply();
		bLength = blockA*blockB;
		blocks = new int[bLength];
		for(int i = 0 ; i < bLength ; i ++){
			blocks[i] = i;
		}
		StartCoroutine(Show());
	}

	private IEnumerator Show(){
		while(bLength >0){
			for(int i =0 ;  i < batch ; i ++){
				ShowBlock(GetBlock());
			}
			texture.SetPixels32(datas);
			texture.Apply();
			float deltaTime = 0;
			while(deltaTime < interval){
				deltaTime += RealTime.deltaTime;
				yield return null;
			}
			yield return null;
		}
		Destroy(this);
	}

	private int GetBlock(){
		if(bLength <1){
			// Once the pool is empty, this returns block 0 again, which just reapplies alphas that
			// are already restored.
			return 0;
		}
		int r = Random.Range(0,bLength);
		int block = blocks[r];
		// Swaps the last unused entry into the picked slot so each block comes out once. With
		// blocks {0,1,2} and r 0, it returns 0 and leaves {2,1}.
		blocks[r] = blocks[--bLength];
		return block;
	}

	private void ShowBlock(int block){
		int tx = block%blockA;
		int ty = block / blockA;
		for(int x = (int)(tx*dx) ; x < (int)((tx+1) * dx) ; x ++){
			for(int y = (int)(ty*dy) ; y < (int)((ty+1) * dy) ; y ++){
				// The pixel index is row-major, matching the layout of the GetPixels32 array.
				datas[y*w+x].a = alphas[y*w+x];
			}
		}
	}

	private void OnDestroy(){
		if(datas != null){
			for(int i = 0 ; i < datas.Length ; i ++){
				datas[i].a = alphas[i];
			}
			texture.SetPixels32(datas);
			texture.Apply();
		}
	}
}
