/*
 * On start, halves the object's scale and enables its TweenAlpha component.
 */
using UnityEngine;

public class ToyIcon : MonoBehaviour
{
	public UIAtlas toyAtlas;
	public Vector3 spawnPos;

    // Use this for initialization
    void Start()
    {
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        GetComponent<TweenAlpha>().enabled = true;
    }
}
