/*
 * Fades the alpha of a child TextMesh named "text" in Update. Alpha moves by speed times
 * deltaTime, is clamped to 0..1, and the fade stops at the bound. FadeTextInOut fades in, waits
 * delay seconds, then fades out; FadeTextOutIn does the reverse. FadeTextIn and FadeTextOut are
 * ignored while the opposite fade runs.
 */
using UnityEngine;

public class TextFade : MonoBehaviour
{
	private TextMesh text;

	public float speedfadein = 0.5f;

	public float speedfadeout = 0.5f;

	public float delay = 0.5f;

	private bool fadein;

	private bool fadeout;

	private float alpha;

	private bool fadeinout;

	private bool fadeoutin;

	private void Start()
	{
		this.text = Base.getChildObjectByName(base.gameObject, "text").GetComponent<TextMesh>();
	}

	private void Update()
	{
		if (this.fadein)
		{
			// At speed 0.5 and 60 fps alpha rises by about 0.0083 a frame, so a full fade takes
			// about 2 s.
			this.alpha = this.text.color.a + this.speedfadein * Time.deltaTime;
			this.alpha = ((this.alpha <= 1f) ? this.alpha : 1f);
			this.text.color = new Color(this.text.color.r, this.text.color.g, this.text.color.b, this.alpha);
			if (this.text.color.a == 1f)
			{
				this.fadein = false;
			}
		}
		if (this.fadeout)
		{
			this.alpha = this.text.color.a - this.speedfadeout * Time.deltaTime;
			this.alpha = ((this.alpha >= 0f) ? this.alpha : 0f);
			this.text.color = new Color(this.text.color.r, this.text.color.g, this.text.color.b, this.alpha);
			if (this.text.color.a == 0f)
			{
				this.fadeout = false;
			}
		}
		// The flag is cleared before Invoke, so the delayed fade is scheduled only once.
		if (this.fadeinout && !this.fadein)
		{
			this.fadeinout = false;
			base.Invoke("FadeOutActive", this.delay);
		}
		if (this.fadeoutin && !this.fadeout)
		{
			this.fadeoutin = false;
			base.Invoke("FadeInActive", this.delay);
		}
	}

	public void FadeTextIn()
	{
	    if (this.fadeout) return;
		this.fadein = true;
	}

	public void FadeTextOut()
	{
	    if (this.fadein) return;
		this.fadeout = true;
	}

	public void FadeTextInOut()
	{
		this.fadein = true;
		this.fadeinout = true;
	}

	public void FadeTextOutIn()
	{
		this.fadeout = true;
		this.fadeoutin = true;
	}

	private void FadeInActive()
	{
		this.fadein = true;
	}

	private void FadeOutActive()
	{
		this.fadeout = true;
	}

	public void SetText(string newtext)
	{
		// Looks the text up again, so it works even when called before Start.
		this.text = Base.getChildObjectByName(base.gameObject, "text").GetComponent<TextMesh>();
		this.text.text = newtext;
	}
}
