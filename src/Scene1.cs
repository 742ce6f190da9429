/*
 * A scripted demo coroutine that loops forever. On every beat it gives each face a random emotion
 * and moves the eye target. It moves faces outward and widens the orthographic camera every three
 * beats. At beat 15 it shows the title and bars, enables the converter and swaps the audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scene1 : MonoBehaviour {

	public Transform EyeTarget;
	public EmotionInterface[] faces;
	public WavelengthConverter wConverter;
	public AudioSource aSource;
	public AudioSource drums;

	public Transform title;
	public Transform bars;

	public EmotionType[] emotions = new EmotionType[] {
		EmotionType.admiration,
		EmotionType.disappointment,
		EmotionType.fearsConfirmed,
		EmotionType.gloating,
		EmotionType.happyFor,
		EmotionType.pity,
		EmotionType.pride,
		EmotionType.relief,
		EmotionType.reproach,
		EmotionType.resentment,
		EmotionType.satisfaction,
		EmotionType.shame
	};

	// Use this for initialization
	void Start () {
		StartCoroutine(DemoScript());
	}

	// Update is called once per frame
	void Update () {


	}

	IEnumerator DemoScript () {

		int beat = 0;

		while(true)
		{
			if(beat < 16)
				GetComponent<AudioSource>().Play();

			foreach (EmotionInterface f in faces) {
                // Random.Range with two ints excludes the upper bound, so the index stays within 0
                // to 11.
                int whichFace = Mathf.RoundToInt (Random.Range (0, emotions.Length));
                f.emotion = emotions [whichFace];
				// The 500 s countdown outlasts the beat interval. The visible motion is governed
				// by FaceMesh's envelopes.
				f.PlayEmotion (500f);
			}

			if (beat == 3) {
				// Indices 0 to 8 are used, so faces needs at least nine entries.
				faces[3].transform.localPosition = new Vector3(-4.5f,2.29f,0.6999f);
				faces[5].transform.localPosition = new Vector3(-7.5f,2.29f,0.6999f);
				Camera.main.orthographicSize = 1.3f;
			}
			if (beat == 6) {
				Camera.main.orthographicSize = 2.2f;
				faces[2].transform.localPosition = new Vector3(-3f,2.29f,0.6999f);
				faces[6].transform.localPosition = new Vector3(-9f,2.29f,0.6999f);
			}
			if (beat == 9) {
				Camera.main.orthographicSize = 3f;
				faces[1].transform.localPosition = new Vector3(-1.5f,2.29f,0.6999f);
				faces[7].transform.localPosition = new Vector3(-10.5f,2.29f,0.6999f);

			}
			if (beat == 12) {
				Camera.main.orthographicSize = 4f;
				faces[0].transform.localPosition = new Vector3(0f,2.29f,0.6999f);
				faces[8].transform.localPosition = new Vector3(-12f,2.29f,0.6999f);
			}
			if (beat == 15) {
				title.gameObject.SetActive(true);
				bars.gameObject.SetActive(true);
				wConverter.enabled = true;
				aSource.Play();
				drums.Stop();
			}
			ChangeEyes();

			// Beats 0 to 14 wait 3 s each, so beat 15 arrives about 45 s in, and later beats come
			// every second.
			if(beat < 15)
				yield return new WaitForSeconds (3f);
			else
				yield return new WaitForSeconds (1f);

			beat++;
		}
	}

	void ChangeEyes()
	{
		// Picks a random point within x ±12 and y ±9 on the plane z = -30.
		EyeTarget.position = new Vector3 (Random.Range (-12f, 12f), Random.Range (-9f, 9f), -30f);
	}
}
