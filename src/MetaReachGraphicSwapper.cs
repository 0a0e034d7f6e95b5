/*
 * On Awake, picks one random colour and one random sprite for the target renderer; the integer
 * Random.Range excludes its upper bound, so both lists must be non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetaReachGraphicSwapper : MonoBehaviour
{
	public List<Sprite> metaReachGraphics;
	public List<Color> textColorPalet = new List<Color>();
	public SpriteRenderer graphicTarget;

	private void Awake ()
	{
		graphicTarget.color = textColorPalet[Random.Range(0,textColorPalet.Count)];
		graphicTarget.sprite = metaReachGraphics[Random.Range(0, metaReachGraphics.Count)];
	}
}
