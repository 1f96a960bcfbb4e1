/*
 * Shows, hides and fades all renderers under the unit, caching them on first use.
 */
using UnityEngine;

namespace Game.Unit
{
	public class UnitRenderer : MonoBehaviour
	{
		private const float hideAlpha = 0.5f;

		private Renderer[] renderers;

		private bool visible;

		private bool initialized;

		public void Init()
		{
			this.renderers = base.GetComponentsInChildren<Renderer>();
			this.visible = true;
			this.initialized = true;
		}

		public void Show()
		{
			if (!this.initialized)
			{
				this.Init();
			}
			if (this.visible)
			{
				return;
			}
			for (int i = 0; i < this.renderers.Length; i++)
			{
				this.renderers[i].enabled = true;
			}
			this.visible = true;
		}

		public void Hide(float delay = 0f)
		{
			if (!this.initialized)
			{
				this.Init();
			}
			if (!this.visible)
			{
				return;
			}
			// visible turns false at once, but the renderers go off only after the delay. A Show
			// in between wins because HideDelayed checks the flag. Example: Hide(1) then Show at
			// 0.5 s leaves the unit shown.
			this.visible = false;
			base.Invoke("HideDelayed", delay);
		}

		private void HideDelayed()
		{
			if (this.visible)
			{
				return;
			}
			for (int i = 0; i < this.renderers.Length; i++)
			{
				this.renderers[i].enabled = false;
			}
		}

		public void SetInvisible(bool state)
		{
			if (!this.initialized)
			{
				this.Init();
			}
			for (int i = 0; i < this.renderers.Length; i++)
			{
				// Renderer.materials returns per-renderer copies, so setting _Alpha to 0.5 when
				// invisible and 1 otherwise affects only this unit.
				for (int j = 0; j < this.renderers[i].materials.Length; j++)
				{
					this.renderers[i].materials[j].SetFloat("_Alpha", state ? hideAlpha : 1f);
				}
			}
		}
	}
}
