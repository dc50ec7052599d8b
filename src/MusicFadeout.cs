/*
 * Lowers the source's volume linearly, then removes itself once the volume reaches zero.
 */
using UnityEngine;

public class MusicFadeout : MonoBehaviour
{
	public AudioSource source;
	public float fFadeSpeed;
    private void Start()
    {
    }
	// Update is called once per frame
	private void Update()
	{
		if (source == null)
			return;
		// At speed 0.5, a volume of 1 reaches 0 after 2 seconds.
		float fVol = source.volume - fFadeSpeed * Time.deltaTime;
		if (fVol < 0f)
			fVol = 0f;
		source.volume = fVol;
		if (fVol == 0f)
			GameObject.Destroy(this);
	}
}
