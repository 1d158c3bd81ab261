// Stand-in for the iTween plug-in: MoveTo/ScaleTo/FadeTo add a tween component to the object that
// moves it (world position), scales it (localScale) or fades its renderers' material alpha over
// "time" seconds after "delay", then sends "oncomplete" to "oncompletetarget"; Stop ends them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		spring,
	}

	enum Kind { Move, Scale, Fade }

	// Set only by the static calls; a copy made by Instantiate has running false and stays idle.
	bool running;
	bool begun;
	Kind kind;
	Vector3 from, to;           // Fade keeps the alpha in x
	float duration, elapsed;    // elapsed starts at -delay
	EaseType easeType;
	string onComplete;
	object onCompleteParams;
	GameObject onCompleteTarget;
	List<Material> fadeMaterials;
	List<float> fadeStartAlphas;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, (Vector3)args["position"], args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, (Vector3)args["scale"], args);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Hashtable args = new Hashtable();
		args["time"] = time;
		Launch(target, Kind.Fade, new Vector3(alpha, 0f, 0f), args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Halt();
		}
	}

	// "name" and "movetopath" are accepted and not needed: tweens are never stopped by name here,
	// and a move always goes straight to "position".
	static void Launch(GameObject target, Kind kind, Vector3 to, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.running && old.kind == kind)
			{
				old.Halt();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.to = to;
		tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.elapsed = args.Contains("delay") ? -Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteParams = args["oncompleteparams"];
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject;
		tween.running = true;
	}

	void Halt()
	{
		running = false;
		Destroy(this);
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < 0f)
		{
			return;
		}
		if (!begun)
		{
			Begin();
		}
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		if (t < 1f)
		{
			Apply(Ease(easeType, t));
			return;
		}
		Apply(1f);
		running = false;
		Destroy(this);
		GameObject receiver = onCompleteTarget != null ? onCompleteTarget : gameObject;
		if (onComplete != null && receiver != null)
		{
			if (onCompleteParams != null)
			{
				receiver.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				receiver.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// The start values are taken when the tween starts, after its delay.
	void Begin()
	{
		begun = true;
		if (kind == Kind.Move)
		{
			from = transform.position;
		}
		else if (kind == Kind.Scale)
		{
			from = transform.localScale;
		}
		else
		{
			fadeMaterials = new List<Material>();
			fadeStartAlphas = new List<float>();
			CollectMaterials(transform);
		}
	}

	void CollectMaterials(Transform t)
	{
		Renderer r = t.gameObject.renderer;
		if (r != null)
		{
			fadeMaterials.Add(r.material);
			fadeStartAlphas.Add(r.material.color.a);
		}
		foreach (Transform child in t)
		{
			CollectMaterials(child);
		}
	}

	// e is the eased progress: 0 at the start, 1 at the end, beyond 1 while a spring overshoots.
	void Apply(float e)
	{
		if (kind == Kind.Move)
		{
			transform.position = from + (to - from) * e;
		}
		else if (kind == Kind.Scale)
		{
			transform.localScale = from + (to - from) * e;
		}
		else
		{
			for (int i = 0; i < fadeMaterials.Count; i++)
			{
				Color c = fadeMaterials[i].color;
				c.a = fadeStartAlphas[i] + (to.x - fadeStartAlphas[i]) * e;
				fadeMaterials[i].color = c;
			}
		}
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.spring:
				// A damped swing that overshoots the target and settles on it at t = 1.
				return (float)(1.0 - Math.Cos(t * Math.PI * 4.5) * Math.Exp(-6.0 * t));
			default:
				return t;
		}
	}
}
