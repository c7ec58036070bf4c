// Stand-in for Unity's legacy animation: UnityEngine.Animation, AnimationState, WrapMode, PlayMode, AnimationBlendMode
// (engine stand-in; not the real engine). A state exists for any clip name asked for (made on demand, 1 s long unless
// the host sets its length). A played state runs for its length at its speed (scaled game time) and then stops, unless
// its wrap mode is Loop or PingPong (play on) or ClampForever (hold at the end). Queued clips start when their layer is free.
// Nothing is blended: a state is simply playing (enabled) or not.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1,
	}

	public class AnimationState
	{
		internal string mName = "";
		internal float mTime;
		internal float mLength = 1f;
		internal float mSpeed = 1f;
		internal WrapMode mWrapMode = WrapMode.Default;
		internal int mLayer;
		internal AnimationBlendMode mBlendMode = AnimationBlendMode.Blend;
		internal float mWeight;
		internal bool mEnabled;
		internal bool mQueued;
		internal List<Transform> mMixingTransforms = new List<Transform>();

		public AnimationState() { }

		public string name { get { return mName; } set { mName = value; } }
		public float time { get { return mTime; } set { mTime = value; } }
		// Settable so the host can give a clip its length.
		public float length { get { return mLength; } set { mLength = value; } }
		public float speed { get { return mSpeed; } set { mSpeed = value; } }
		public WrapMode wrapMode { get { return mWrapMode; } set { mWrapMode = value; } }
		public int layer { get { return mLayer; } set { mLayer = value; } }
		public AnimationBlendMode blendMode { get { return mBlendMode; } set { mBlendMode = value; } }
		public float weight { get { return mWeight; } set { mWeight = value; } }

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; if (value && mWeight == 0f) mWeight = 1f; }
		}

		public float normalizedTime
		{
			get { return mLength > 0f ? mTime / mLength : 0f; }
			set { mTime = value * mLength; }
		}

		public void AddMixingTransform(Transform mix) { mMixingTransforms.Add(mix); }
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> mStates = new List<AnimationState>();

		public AnimationState this[string name] { get { return State(name); } }

		private AnimationState State(string name)
		{
			foreach (AnimationState s in mStates)
				if (s.mName == name) return s;
			AnimationState created = new AnimationState();
			created.mName = name;
			mStates.Add(created);
			return created;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in mStates)
					if (s.mEnabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in mStates)
				if (s.mName == name) return s.mEnabled;
			return false;
		}

		// The default clip: the first state.
		public bool Play()
		{
			if (mStates.Count == 0) return false;
			return Play(mStates[0].mName, PlayMode.StopSameLayer);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		// A state that is already playing is not rewound (as Unity).
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = State(animation);
			StopOthers(state, mode);
			if (!state.mEnabled) state.mTime = state.mSpeed < 0f ? state.mLength : 0f;
			state.enabled = true;
			state.mWeight = 1f;
			state.mQueued = false;
			return true;
		}

		public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public AnimationState CrossFadeQueued(string animation) { return Queue(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Queue(animation); }
		public AnimationState PlayQueued(string animation) { return Queue(animation); }

		private AnimationState Queue(string animation)
		{
			AnimationState state = State(animation);
			if (LayerBusy(state.mLayer, state)) state.mQueued = true;
			else Play(animation, PlayMode.StopSameLayer);
			return state;
		}

		private bool LayerBusy(int layer, AnimationState except)
		{
			foreach (AnimationState s in mStates)
				if (s != except && s.mEnabled && s.mLayer == layer) return true;
			return false;
		}

		private void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState s in mStates)
			{
				if (s == keep) continue;
				if (mode == PlayMode.StopAll || s.mLayer == keep.mLayer)
				{
					s.mEnabled = false;
					s.mTime = 0f;
					s.mQueued = false;
				}
			}
		}

		public void Stop()
		{
			foreach (AnimationState s in mStates)
			{
				s.mEnabled = false;
				s.mTime = 0f;
				s.mQueued = false;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = State(name);
			s.mEnabled = false;
			s.mTime = 0f;
			s.mQueued = false;
		}

		public void Rewind(string name) { State(name).mTime = 0f; }

		public void Sample() { }

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

		internal void Advance(float dt)
		{
			if (!mEnabled || !mGameObject.activeInHierarchy) return;
			foreach (AnimationState s in mStates.ToArray())
			{
				if (!s.mEnabled) continue;
				s.mTime += dt * s.mSpeed;
				bool pastEnd = s.mSpeed >= 0f ? s.mTime >= s.mLength : s.mTime <= 0f;
				if (!pastEnd) continue;
				switch (s.mWrapMode)
				{
					case WrapMode.Loop:
						s.mTime = s.mLength > 0f ? Mathf.Repeat(s.mTime, s.mLength) : 0f;
						break;
					case WrapMode.PingPong:
						break;
					case WrapMode.ClampForever:
						s.mTime = s.mSpeed >= 0f ? s.mLength : 0f;
						break;
					default:
						s.mEnabled = false;
						s.mTime = 0f;
						break;
				}
			}
			foreach (AnimationState s in mStates.ToArray())
			{
				if (!s.mQueued || LayerBusy(s.mLayer, s)) continue;
				s.mQueued = false;
				s.mTime = 0f;
				s.enabled = true;
			}
		}
	}
}
