// Replacement for the GUI toolkit the scripts call (sprites, texts, buttons, lists, panels, fades).
// Nothing is drawn: texts, hidden flags, colours, panels, list items and timed fades keep their state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UVAnimation
{
	public float duration = 1f;
	public float GetDuration() { return duration; }
}

[RequireComponent(typeof(MeshRenderer))]
public class SpriteBase : MonoBehaviour
{
	public Color color = Color.white;
	public float width = 1f;
	public float height = 1f;
	public Camera RenderCamera;
	public Texture2D texture;
	public float truncateRight = 1f;
	public int animIndex;
	readonly UVAnimation m_anim = new UVAnimation();
	bool m_hidden;

	public Color Color { get { return color; } }
	public void SetColor(Color c) { color = c; }
	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public void TruncateRight(float pct) { truncateRight = pct; }
	public void SetTexture(Texture2D tex) { texture = tex; }
	public void PlayAnim(int index) { animIndex = index; }
	public UVAnimation GetCurAnim() { return m_anim; }
}

public class PackedSprite : SpriteBase { }

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	public Color color = Color.white;
	public Camera RenderCamera;
	public string Text = string.Empty;
	bool m_hidden;

	public Color Color { get { return color; } }
	public void SetColor(Color c) { color = c; }
	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
}

/// <summary>Shows one of several animations; its current sprite is the first sprite below it.</summary>
public class SuperSprite : MonoBehaviour
{
	public int animIndex;
	public SpriteBase CurrentSprite { get { return GetComponentInChildren<SpriteBase>(); } }
	public void PlayAnim(int index) { animIndex = index; }
}

public interface IUIListObject
{
	int Index { get; }
}

public class UIButton : SpriteBase { }

public class UIListButton : UIButton, IUIListObject
{
	public int Index { get { return GetComponentInParentList(); } }

	int GetComponentInParentList()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			UIScrollList list = t.GetComponent<UIScrollList>();
			if (list) return list.Items.IndexOf(this);
		}
		return -1;
	}
}

public class UIListItem : UIListButton
{
	public string Text = string.Empty;
}

public delegate void ItemSnappedDelegate(IUIListObject item);

/// <summary>Its items are the list objects below it, in order; a scroll snaps to an item once its time has passed.</summary>
public class UIScrollList : MonoBehaviour
{
	readonly List<ItemSnappedDelegate> m_snapped = new List<ItemSnappedDelegate>();
	public IUIListObject SnappedItem { get; private set; }
	public IUIListObject SelectedItem { get; private set; }

	public List<IUIListObject> Items { get { return GetComponentsInChildren<IUIListObject>().ToList(); } }

	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { m_snapped.Add(del); }

	public void SetSelectedItem(int index)
	{
		if (index >= 0 && index < Items.Count) SelectedItem = Items[index];
	}

	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= Items.Count) return;
		StopCoroutine("SnapAfter");
		if (scrollTime <= 0f) Snap(index);
		else StartCoroutine("SnapAfter", new KeyValuePair<int, float>(index, scrollTime));
	}

	System.Collections.IEnumerator SnapAfter(KeyValuePair<int, float> target)
	{
		yield return new WaitForSeconds(target.Value);
		Snap(target.Key);
	}

	void Snap(int index)
	{
		SnappedItem = Items[index];
		foreach (ItemSnappedDelegate del in m_snapped.ToList()) del(SnappedItem);
	}
}

public class UIPanel : MonoBehaviour
{
	public bool IsShowing;
}

/// <summary>Brings in one of its child panels by name; the one shown is CurrentPanel.</summary>
public class UIPanelManager : MonoBehaviour
{
	public UIPanel CurrentPanel { get; private set; }

	public void BringIn(string panelName)
	{
		UIPanel panel = GetComponentsInChildren<UIPanel>().FirstOrDefault(p => p.name == panelName);
		if (!panel)
		{
			Debug.LogWarning("No panel named " + panelName);
			return;
		}
		Dismiss();
		panel.IsShowing = true;
		CurrentPanel = panel;
	}

	public void Dismiss()
	{
		if (CurrentPanel) CurrentPanel.IsShowing = false;
		CurrentPanel = null;
	}
}

public class UIStateToggleBtn : UIButton
{
	public enum eBtnStates { LEFT_TOGGLE, RIGHT_TOGGLE }
	public int StateNum { get; private set; }
	public void SetToggleState(int s) { StateNum = s; }
	public void SetToggleState(eBtnStates s) { SetToggleState((int)s); }
}

public class UICameraInfo
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	public UICameraInfo[] uiCameras = { new UICameraInfo() };
	public Camera rayCamera;
}

public class EZScreenPlacement : MonoBehaviour
{
	public Camera RenderCamera;
}

public class EZAnimation
{
	public enum ANIM_MODE { To }
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public static float linear(float time, float start, float delta, float duration) { return delta * time / duration + start; }

	internal object m_subject;
	internal float m_delay, m_duration, m_elapsed, m_from, m_to;
	internal bool m_started;
	internal Interpolator m_interpolator;
	internal CompletionDelegate m_end;
	internal System.Func<Color> m_get;
	internal System.Action<Color> m_set;

	/// <summary>Advances by one frame; returns true when finished.</summary>
	internal bool Step(float dt)
	{
		m_elapsed += dt;
		if (m_elapsed < m_delay) return false;
		if (!m_started)
		{
			m_started = true;
			if (m_get != null) m_from = m_get().a;
		}
		float t = System.Math.Min(m_elapsed - m_delay, m_duration);
		if (m_set != null)
		{
			Color c = m_get();
			c.a = m_duration <= 0 ? m_to : m_interpolator(t, m_from, m_to - m_from, m_duration);
			m_set(c);
		}
		return t >= m_duration;
	}
}

public static class FadeSpriteAlpha
{
	/// <summary>
	/// The mode and the start delegate are ignored in this stub, so nothing is called when the fade
	/// begins, unlike EZ GUI, which calls the start delegate as the animation starts; only the end
	/// delegate runs here, after the fade has finished.
	/// </summary>
	public static EZAnimation Do(SpriteBase sprite, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate endDel)
	{
		return EZAnimator.instance.Add(new EZAnimation { m_subject = sprite, m_to = dest.a, m_interpolator = interp, m_duration = dur, m_delay = delay, m_end = endDel, m_get = () => sprite.color, m_set = c => sprite.SetColor(c) });
	}
}

public static class FadeTextAlpha
{
	/// <summary>
	/// As with sprite fades, this stub drops the mode and never calls the start delegate, while EZ
	/// GUI calls that delegate when the fade starts.
	/// </summary>
	public static EZAnimation Do(SpriteText text, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate endDel)
	{
		return EZAnimator.instance.Add(new EZAnimation { m_subject = text, m_to = dest.a, m_interpolator = interp, m_duration = dur, m_delay = delay, m_end = endDel, m_get = () => text.color, m_set = c => text.SetColor(c) });
	}
}

public static class Wait
{
	/// <summary>
	/// This stub never calls the start delegate, unlike EZ GUI, which calls it when the wait
	/// begins; only the end delegate runs, once the duration has passed.
	/// </summary>
	public static EZAnimation Do(GameObject sub, float duration, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate endDel)
	{
		return EZAnimator.instance.Add(new EZAnimation { m_subject = sub, m_duration = duration, m_end = endDel });
	}
}

/// <summary>Runs the fades and waits frame by frame; kept across scene loads.</summary>
public class EZAnimator : MonoBehaviour
{
	static EZAnimator s_instance;
	readonly List<EZAnimation> m_running = new List<EZAnimation>();

	public static EZAnimator instance
	{
		get
		{
			if (!s_instance)
			{
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<EZAnimator>();
			}
			return s_instance;
		}
	}

	internal EZAnimation Add(EZAnimation anim)
	{
		m_running.Add(anim);
		return anim;
	}

	/// <summary>Drops the pending fades and waits of that object.</summary>
	public void Cancel(object obj)
	{
		m_running.RemoveAll(a => a.m_subject == obj && obj != null);
	}

	void Update()
	{
		foreach (EZAnimation anim in m_running.ToList())
		{
			if (!m_running.Contains(anim)) continue;
			if ((anim.m_subject as Object) == null) { m_running.Remove(anim); continue; }
			if (!anim.Step(Time.deltaTime)) continue;
			m_running.Remove(anim);
			if (anim.m_end != null) anim.m_end(anim);
		}
	}
}
