/*
 * Drives battle effects frame by frame. Each EffectNode subclass is one behaviour: following a
 * target, moving, rotating, killing the effect, playing a sound or firing trigger events.
 * EffectNode holds an active frame range from start to end, where an end of -1 means it never
 * ends, and parent/child links that chain nodes into a single line. Each subclass overrides
 * FrameMove, which takes the current frame and the owning gsEffect and works on that shared
 * effect's position, destination, rotation and Die/IsDie state. The kill nodes read the IsDead of
 * other nodes, so those nodes' ranges decide when an effect ends.
 */
using BRIRETO.Battle;
using UnityEngine;

namespace GF.Battle
{
	///==================================
	///==================================
	public class ENBindTarget : EffectNode
	{
		//===================================
		public ENBindTarget ()
		{
			
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Refreshes the destination from the target on every call while the effect is alive.
			// It ignores its own active range, so it keeps running from frame 0 with no end.
			if (!effect.IsDie ())
			{
				effect.UpdateDesByTarget ();
			}
			return true;
		}

	}	//class
	///==================================
	///==================================
	public class EffectNode
	{
		protected int		mStartFrame;
		protected int		mEndFrame;	
		/// <summary>
		/// Each node has at most one parent and one child, so a chain is a plain doubly linked
		/// list.
		/// </summary>
		protected EffectNode mParent;
		protected EffectNode mChild;
		//半開區間
		//===================================
		public EffectNode ()
		{
			// Starts every node active from frame 0 with no end, so a node stays active and never
			// dead until SetActiveRange or a subclass changes mEndFrame.
			Reset ();
		}
		//===================================
		public void SetActiveRange (int start, int end)
		{
			mStartFrame = start;
			mEndFrame = end;
		}
		//===================================
		public bool IsActive (int curFrame)
		{
			// With start 5 and end 10, frames 5 to 9 are active and frame 10 is not. With end -1,
			// every frame from 5 on is active.
			return curFrame >= mStartFrame && (mEndFrame == -1 || curFrame < mEndFrame);
		}
		//===================================
		public bool IsDead (int curFrame)
		{
			// A node with end -1 is never dead. A frame before the start is neither active nor
			// dead.
			return mEndFrame != -1 && curFrame >= mEndFrame;
		}
		//===================================
		public virtual bool Update (int curFrame, gsEffect effect)
		{
			if (!IsActive (curFrame))
				return false;
			return true;
		}
		//===================================
		public virtual bool FrameMove (int curFrame, gsEffect effect)
		{
			if (!IsActive (curFrame)) return false;
			return true;
		}
		//===================================
		public virtual void Reset ()
		{
			mStartFrame = 0;
			mEndFrame = -1;
		}
		//===================================
		public void AddChild (EffectNode child)
		{
			if (mChild != null)
			{
				// Recurses down to the last node, so AddChild always appends at the tail. Adding C
				// to A->B gives A->B->C, not A->C.
				mChild.AddChild (child);
			}
			else
			{
				child.mParent = this;
				mChild = child;
			}
		}
		//===================================
		public void DettachNode ()
		{
			// Splices the node out and keeps the rest of the chain linked. Detaching B from
			// A->B->C leaves A->C.
			if (mParent != null) mParent.mChild = mChild;
			if (mChild != null) mChild.mParent = mParent;
			mParent = null;
			mChild = null;
		}
		//===================================
		public EffectNode GetChild ()
		{
			return mChild;
		}
		//===================================
		public EffectNode GetParent ()
		{
			return mParent;
		}

	}	// class

	///==================================
	/// 根據幀數消滅
	///==================================
	public class ENDeadByFrame : EffectNode
	{
		/// <summary>
		/// mElapseFrame counts calls to FrameMove, not frame numbers, so skipped or repeated frames
		/// change the timing.
		/// </summary>
		protected int mDelayFrame;
		protected int mElapseFrame;
		//===================================
		public ENDeadByFrame (int delayFrame)
		{
			mDelayFrame = delayFrame;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Post-increment with a strict compare means that with delay 3, Die first runs on the
			// fifth call (elapsed 4 > 3). It is then called again on every later call.
			if(mElapseFrame++ > mDelayFrame)effect.Die();
			return true;
		}
	}	//class

	///==================================
	/// 根據其他node消滅
	///==================================
	public class ENDeadByNode:EffectNode
	{
		protected EffectNode mLifeNode;
		protected int mDelayFrame;
		protected int mElapseFrame;
		//===================================
		public ENDeadByNode (EffectNode lifeNode, int delayFrame)
		{
			mLifeNode = lifeNode;
			mDelayFrame = delayFrame;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (effect.IsDie ()) 
				return false;
			// Frames are counted only after the watched node reports dead. With delay 0 the effect
			// dies on that first dead frame, and with delay 2 it dies on the third.
			if (mLifeNode.IsDead (curFrame))//目標結束時，自己決定何時Destroy
			{
				if (mElapseFrame++ >= mDelayFrame)
				{
					effect.Die ();
				}
			}
			return true;
		}
	}	//class

	///==================================
	// 跟著上層語失
	///==================================
	public class ENDeadByParent:EffectNode
	{
		//===================================
		public ENDeadByParent ()
		{
			
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (effect.IsDie ()) return false;

			// Walks up through every ancestor. The effect survives while any ancestor is not dead,
			// including one that has not started yet or has no end, and dies at once if the node
			// has no parent.
			EffectNode node = GetParent ();
			while (node != null)
			{
				if (!node.IsDead (curFrame)) return true;
				node = node.GetParent ();
			}
			effect.Die ();
			return false;
		}
	}

	///==================================
	/// 永遠存在
	///==================================
	public class ENLifeInfinity:EffectNode
	{
		//===================================
		public ENLifeInfinity ()
		{
			
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Never calls Die and ignores its range, so this node alone never ends the effect.
			return true;
		}	
	}

	///==================================
	///==================================
	public class ENMoveByParticle : EffectNode
	{
		//===================================
		private const float STANDART_DISTANCE = 11f;

		/// <summary>
		/// mLifeTime and mEulerAngles keep the particle lifetime and rotation from before the
		/// constructor changed them, so FrameMove can restore both.
		/// </summary>
		protected Vector3 mSrcPos;
		private float mLifeTime;
		private Vector3 mEulerAngles = Vector3.zero;
		//===================================
		public ENMoveByParticle (gsEffect effect, float speed)
		{			
			mSrcPos = effect.GetPos();
			Vector3 desPos = effect.GetDesPos();

			if (effect.gameObject != null)
			{
				mEulerAngles = effect.gameObject.transform.eulerAngles;
				// Atan only gives -90 to 90 degrees, so the 180-degree flip makes the effect face
				// the destination when that destination lies toward negative x.
				if (mSrcPos.x - desPos.x > 0)
				{
					effect.gameObject.transform.Rotate(0, 180, 0);
				}
				// 57.29578 converts radians to degrees. This is the heading in the x-z plane from
				// the z and x differences.
				float angZ = 57.29578f * Mathf.Atan((mSrcPos.z - desPos.z) / (mSrcPos.x - desPos.x));
				effect.gameObject.transform.Rotate(0, -angZ, 0);
			}

			float distance = Vector3.Distance (mSrcPos, desPos);
			mLifeTime = effect.psEffect.startLifetime;
			// Scales particle lifetime by distance over 11, so a 1 s lifetime over a distance of
			// 22 becomes 2 s.
			effect.psEffect.startLifetime = effect.psEffect.startLifetime * distance / STANDART_DISTANCE;
			// A 2 s lifetime with a 0.02 s fixed step gives 100 frames, so the end frame is start
			// + 99.
			mEndFrame = mStartFrame + Mathf.CeilToInt (effect.psEffect.startLifetime / Time.fixedDeltaTime) - 1;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Once the end frame is reached, every call restores the saved lifetime and rotation
			// and hides the object. It never calls Die.
			if (curFrame >= mEndFrame)
			{
				effect.psEffect.startLifetime = mLifeTime;
				effect.gameObject.transform.eulerAngles = mEulerAngles;
				effect.gameObject.SetActive(false);
			}
			return true;
		}
	}

	///==================================
	/// 等速度直線移動
	///==================================
	public class ENMoveLineUniform : EffectNode
	{
		//===================================
		protected Vector3 mSrcPos;
		protected float mStartTime;
		protected float mTotalTime;
		//===================================
		public ENMoveLineUniform (gsEffect effect, float speed)
		{			
			mSrcPos = effect.GetPos();
			Vector3 desPos = effect.GetDesPos();
			//把角度轉換到x-z平面上(y為高度)
			float angZ = 57.29578f * Mathf.Atan((mSrcPos.z - desPos.z) / (mSrcPos.x - desPos.x));
			// Both coordinate differences being zero gives 0/0, which is NaN, and the rotation is
			// then left unchanged.
			if (!float.IsNaN (angZ))
			{
				// Trace: 45 degrees gives a Z rotation of 22.5. If the source lies at greater x,
				// 45 + 360 = 405 gives 202.5. X is always tilted to 20.
				if (mSrcPos.x > desPos.x) angZ += 360f;
				effect.SetRotate (new Vector3 (20f, 0f, angZ / 2f));
			}
			float distance = Vector3.Distance (mSrcPos, desPos);
			mTotalTime = distance / speed;
			mStartTime = Time.time;
			// The Max keeps at least one frame. A 0.5 s trip with a 0.02 s step gives 25 frames
			// and an end frame of start + 24.
			mEndFrame = mStartFrame + Mathf.Max (Mathf.CeilToInt (mTotalTime / Time.fixedDeltaTime), 1) - 1;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (!base.FrameMove (curFrame, effect))
				return false;
			// Progress uses elapsed Time.time, not the frame count, and Vector3.Lerp clamps t to
			// 0..1. The destination is read again on each call, so a moving target is followed.
			effect.SetPos (Vector3.Lerp (mSrcPos, effect.GetDesPos (), (Time.time - mStartTime) / mTotalTime));
			return true;
		}
	}

	///==================================
	///==================================
	public class ENMoveParabolaUniform : EffectNode
	{
		//===================================
		protected Vector3 mSrcPos;
		protected float mHeight;
		protected float mStartTime;
		protected float mTotalTime;
		//===================================
		public ENMoveParabolaUniform (gsEffect effect, float speed, float height)
		{			
			mSrcPos = effect.GetPos();
			Vector3 desPos = effect.GetDesPos();
			mHeight = height;
			// Uses only the x-z distance, so height differences do not lengthen the flight time.
			float distance = Vector2.Distance (new Vector2(mSrcPos.x, mSrcPos.z), new Vector2(desPos.x, desPos.z));
			mTotalTime = distance / speed;
			mStartTime = Time.time;
			mEndFrame = mStartFrame + Mathf.Max (Mathf.CeilToInt (mTotalTime / Time.fixedDeltaTime), 1) - 1;
		}
		//===================================
		private float _GetHeightByPecent(float fPercent, float start, float top, float end)
		{
			// Evaluates a quadratic Bezier (1-t)²·start + 2t(1-t)·top + t²·end. With t = 0.5,
			// start 0, top 10 and end 0, it gives 5, so the peak reaches half the control height.
			if (fPercent < 0)fPercent = 0;
			else if (fPercent > 1f) fPercent = 1f;
			float inPut = 1.0f - fPercent;
			float p1, p2, p3;
			p1 = inPut * inPut * start;
			p2 = 2.0f * fPercent * inPut * top;
			p3 = fPercent * fPercent * end;
			return (p1 + p2 + p3);
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (!base.FrameMove (curFrame, effect))
				return false;
			// Clamping to 1 pins the effect at the destination after the planned time has passed.
			float precent = Mathf.Min ((Time.time - mStartTime) / mTotalTime, 1f);
			// x and z move linearly while y follows the curve, whose control point sits height
			// above the source.
			effect.SetPos (new Vector3 (
				Mathf.Lerp (mSrcPos.x, effect.GetDesPos ().x, precent),
				_GetHeightByPecent(precent, mSrcPos.y, mHeight + mSrcPos.y, effect.GetDesPos ().y),
				Mathf.Lerp (mSrcPos.z, effect.GetDesPos ().z, precent)
				));
			return true;
		}
	}

	///==================================
	///==================================
	public class ENRotateUniform : EffectNode
	{
		//===================================
		protected Vector3 mRouteSpeed;
		//===================================
		public ENRotateUniform (gsEffect effect, Vector3 rotSpeed)
		{
			mRouteSpeed = rotSpeed;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (!base.Update (curFrame, effect)) return false;
			// Scaling by deltaTime/fixedDeltaTime makes mRouteSpeed a per-fixed-step amount. A
			// 0.04 s frame with a 0.02 s step rotates twice as far, which keeps degrees per second
			// steady.
			effect.SetRotate (effect.GetRotate () + mRouteSpeed * Time.deltaTime / Time.fixedDeltaTime);
			return true;
		}
	}

	///==================================
	/// 根據幀數播音效
	///==================================
	public class ENSoundByFrame:EffectNode
	{
		public int delay;
		public int sound;
		//===================================
		public ENSoundByFrame (int sound, int delay)
		{
			this.delay = delay;
			this.sound = sound;

		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Post-decrement plays the sound on call delay+1, so delay 0 plays on the first call.
			// The counter then goes negative, so the sound plays only once.
			if (delay-- == 0)
			{
				CommonAudioController.PlayBattle((AudioBT)sound);
			}
			return true;
		}
	}

	///==================================
	///==================================
	public class ENTriggerByDead : EffectNode
	{
		//===================================
		public ENTriggerByDead()
		{
			
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			// Fires the trigger event on every call after the effect has died, not just once.
			if (effect.IsDie ())
			{				
				effect.Trigger (enumEffectEvent.eTrigger, null);
			}
			return true;
		}
	}	//class

	///==================================
	/// 根據幀數沒休息trigger一次
	///==================================
	public class ENTriggerByFrame : EffectNode
	{
		public int triggerFrame;
		private bool mEnded;
		//===================================
		public ENTriggerByFrame(int frame)
		{
			triggerFrame = frame;
			mEnded = false;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (mEnded)
				return false;

			// Fires once when the trigger frame is reached. Setting mEndFrame to 0 makes IsDead
			// true for any frame of 0 or more, so ENDeadByNode and ENDeadByParent watching this
			// node see it end.
			if (curFrame >= triggerFrame)
			{				
				effect.Trigger (enumEffectEvent.eTrigger, null);
				mEndFrame = 0;
				mEnded = true;
			}
			return true;
		}
	}	//class

	///==================================
	///==================================
	public class ENTriggerByFrameLoop : EffectNode
	{
		public int cdFrame;

		/// <summary>
		/// curCdFrame starts at 0, so the event fires on the first call and then every cdFrame+1
		/// calls. A cd of 2 fires on calls 1, 4 and 7.
		/// </summary>
		public int curCdFrame;
		public enumEffectEvent evt;
		public object data;
		//===================================
		public ENTriggerByFrameLoop(int cd, enumEffectEvent evt, object data)
		{
			cdFrame = cd;
			this.evt = evt;
			this.data = data;
		}
		//===================================
		public override bool FrameMove (int curFrame, gsEffect effect)
		{
			if (curCdFrame-- == 0)
			{				
				effect.Trigger (evt, data);
				curCdFrame = cdFrame;
			}
			return true;
		}
	}	//class
}//namespace
