/*
 * Steps through frames laid side by side in a sprite sheet and draws the current frame scaled up
 * four times. While Play is set, Update(GameTime) counts down MillisecondsBetweenFrames and
 * advances one frame per elapsed interval. At the last frame, when Scroll is off, it fires the
 * end-of-loop callback and rewinds if Loop is set. The parameterless Update instead advances a
 * frame on every call. GetViewport turns the frame index into a source rectangle, and Draw renders
 * with it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ClassLibrary
{
	public class Animation
	{
		public int Frames;

		public bool Loop;
		public bool Scroll;
		public ScrollingDirection Orientation;
		public Action ActionToEnvokeAtEndOfLoop;
        public Action ActionToEnvokeAtEndOfFrame;

		public int Height;
		public int WidthPerFrame;
		private int _millisecondsBetweenFrames;


		public bool Play;
		private int _frame;
		private double _countDown;

		public Animation()
		{
			Frames = 1;
		}

		/// <summary>
		/// Copies the layout and timing settings but not the two callbacks. The frame index starts
		/// at 0, and the countdown is restarted through the MillisecondsBetweenFrames setter.
		/// </summary>
		public Animation(Animation animation)
		{
			Frames = animation.Frames;
			Scroll = animation.Scroll;
			Orientation = animation.Orientation;
			Height = animation.Height;
			WidthPerFrame = animation.WidthPerFrame;
			Loop = animation.Loop;
			MillisecondsBetweenFrames = animation.MillisecondsBetweenFrames;
			Play = animation.Play;
		}

		/// <summary>
		/// Advances one frame per call without reading the timer, Frames, Loop or either callback.
		/// </summary>
		public void Update()
		{
			if (Play)
			{
				_frame++;
			}
		}

		public int MillisecondsBetweenFrames
		{
			get { return _millisecondsBetweenFrames; }
			set
			{
				_millisecondsBetweenFrames = value;
				// Setting the interval also restarts the countdown, so a new interval applies in
				// full from the next timed Update.
				_countDown = _millisecondsBetweenFrames;
			}
		}

		public void PlayAnimation()
		{
			Play = true;
		}

		public void Update(GameTime gameTime)
		{
			if (Play)
			{
                _countDown -= (gameTime.ElapsedGameTime.TotalMilliseconds);
				if (_countDown <= 0)
				{
				    if (ActionToEnvokeAtEndOfFrame != null)
				    {
				        ActionToEnvokeAtEndOfFrame();
				    }
					// Adding the interval instead of resetting to it carries the overshoot
					// forward. For example, interval 100 with a countdown of -16 becomes 84, which
					// keeps later frames on schedule.
					_countDown += MillisecondsBetweenFrames;
					// On the last frame with Loop off, _frame stays put. The animation then holds
					// its final frame while both callbacks keep firing every interval. With Scroll
					// on, the frame only ever increments.
					if (!Scroll && (_frame == (Frames - 1)))
					{
					    if (ActionToEnvokeAtEndOfLoop != null)
					    {
					        ActionToEnvokeAtEndOfLoop();
					    }
                        if (Loop)
					    {
                            _frame = 0;
					    }
					}
					else
					{
						_frame++;
					}
				}
			}
		}

		public Rectangle GetViewport(Texture2D texture)
		{
			var width = WidthPerFrame;
			// The sheet is addressed at a quarter of the stored sizes, matching the 4x scale used
			// in Draw. For example, WidthPerFrame 64 at frame 2 gives source x 32 and width 16.
			return new Rectangle(((width*_frame)/4), 0, width / 4, Height / 4);
		}

		public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 position)
		{
			spriteBatch.Draw(texture, position, GetViewport(texture), Color.White, 0f, Vector2.Zero, 4f, SpriteEffects.None, 0f);
		}
	}
}
