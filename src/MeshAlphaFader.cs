/*
 * Once FadeOut is called, fades the mesh material's alpha from 1 to 0 over the chosen time, then
 * stops.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MeshAlphaFader : MonoBehaviour 
{

    private float _fFadeTime;
    private bool _bFadeStart;

    MeshRenderer mesh;
    private float _fFadeTimer;

	// Use this for initialization
    void Start () 
    {
        mesh = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
    void Update () 
    {
        if(_bFadeStart)
        {
            _fFadeTimer += Time.deltaTime;
            Color tempColor = mesh.material.color;
            // Clamped so the last frame sets alpha to exactly 0 and the equality test below ends
            // the fade; resetting the timer lets a later FadeOut start from zero.
            float fadeProgress = Mathf.Clamp01(_fFadeTimer / _fFadeTime);
            tempColor.a = 1 - fadeProgress;
            mesh.material.color = tempColor;

            if(fadeProgress == 1)
            {         
                _bFadeStart = false;
                _fFadeTimer = 0;
            }
        }
	}

    public void FadeOut(float time)
    {
        _fFadeTime = time;
        _bFadeStart = true;
    }
}
