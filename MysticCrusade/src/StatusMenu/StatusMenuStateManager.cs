/*
 * Owns the five status menu screens, the one currently shown, and a queue of textbox messages.
 * Update and Draw do nothing unless ShowStatus is true. While messages are pending they block menu
 * input, and each select press removes one. Initialize must run before the menu is shown, because
 * it sets the active screen, which is null until then.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using ClassLibrary;

namespace MysticCrusade.StatusMenu
{
	public class StatusMenuStateManager
	{
		public IStatusMenuState ActiveStatusMenuState;
		public IStatusMenuState MenuStatusMenuState;
		public IStatusMenuState ItemMenuState;
		public IStatusMenuState SpellMenuState;
		public IStatusMenuState EquipmentMenuState;
		public IStatusMenuState SaveMenuState;
		private Texture2D background;
		private Rectangle backgroundViewport;
		public TextboxMessagesParcer TextboxMessages;
		private ContentManager content;
		public bool ShowStatus {get; set;}
		public ContentManager Content
		{
			get { return content; }
		}

		public StatusMenuStateManager(IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
		{
			content = new ContentManager(serviceProvider, "Content");
			
			// All five screens are built up front, and each receives this manager.
			MenuStatusMenuState = new MenuStatusMenuState(this, serviceProvider, graphicsDevice);
			ItemMenuState = new ItemMenuState(this, serviceProvider, graphicsDevice);
			SpellMenuState = new SpellMenuState(this, serviceProvider, graphicsDevice);
			EquipmentMenuState = new EquipmentMenuState(this, serviceProvider, graphicsDevice);
			SaveMenuState = new SaveMenuState(this, serviceProvider, graphicsDevice);

			background = Content.Load<Texture2D>("Battle/transparentPixel");
			TextboxMessages = new TextboxMessagesParcer(serviceProvider);

			SetLayout();
		}
		public void SetLayout()
		{
			// Game1.Viewport is read at call time, so the background rectangle only reflects the
			// size as of the latest call.
			backgroundViewport = new Rectangle(0, 0, MysticCrusade.Game1.Viewport.Width, MysticCrusade.Game1.Viewport.Height);
		}

		public void Initialize()//This is what starts it all off
		{
			(MenuStatusMenuState as MenuStatusMenuState).SelectFirstMenuItem();
			MenuStatusMenuState.Initialize();

			ActiveStatusMenuState = MenuStatusMenuState;

		}

		public void Update(GameTime gameTime)
		{
			if (ShowStatus)
			{
				if (TextboxMessages.TextboxMessages.Count > 0)
				{
					if (MysticCrusade.Game1.Input.SelectInput())
					{
						// Only the oldest message is removed per press, and the active screen is
						// not updated until all messages are gone.
						TextboxMessages.TextboxMessages.RemoveAt(0);
					}
				}
				else
				{
					if (MysticCrusade.Game1.Input.StatusMenuInput())
					{
                        ShowStatus = false;
						// Returning here skips the active screen's update on the frame the menu
						// closes.
						return;
					}

					ActiveStatusMenuState.Update(gameTime);
				}
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			if (ShowStatus)
			{
				// The background texture is stretched over the whole viewport, then the screen is
				// drawn, then any messages on top.
				spriteBatch.Draw(background, backgroundViewport, Color.White);
				ActiveStatusMenuState.Draw(spriteBatch);
				if (TextboxMessages.TextboxMessages.Count > 0)
				{
					TextboxMessages.Draw(spriteBatch);
				}
			}
		}
	}
}
