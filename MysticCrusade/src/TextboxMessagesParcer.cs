/*
 * Splits message text into pages that fit a fixed textbox and draws the first page. Splitting is
 * recursive: text too tall is cut between lines, text too wide is cut between words with a newline
 * put in, and text that fits both ways becomes a page. Draw shows only the first entry of
 * TextboxMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.VisualControl;

namespace MysticCrusade
{
    public class TextboxMessagesParcer
    {
        public TexturedBorder TextboxMessagesBackground;
        public Rectangle TextboxMessagesBackgroundViewport;

        /// <summary>
        /// Returns the live list, not a copy, so callers adding or removing pages change what Draw
        /// shows.
        /// </summary>
        public List<string> TextboxMessages
        {
            get { return _textboxMessages; }
        }
        private List<string> _textboxMessages = new List<string>();

        private readonly Vector2 _messageBox;
        private readonly Vector2 _textStartPosition;

        public TextboxMessagesParcer(IServiceProvider serviceProvider)
        {
            TextboxMessagesBackgroundViewport = new Rectangle(53, 5, 1174, 139);
            // The text area is 32 smaller each way, a 16-pixel margin per side matching the text
            // start: 1142 by 107, with text starting at (69, 21).
            _messageBox = new Vector2(TextboxMessagesBackgroundViewport.Width - 32, TextboxMessagesBackgroundViewport.Height - 32);
            _textStartPosition = new Vector2(TextboxMessagesBackgroundViewport.X + 16, TextboxMessagesBackgroundViewport.Y + 16);

            TextboxMessagesBackground = new TexturedBorder(serviceProvider); 
            TextboxMessagesBackground.SetPosition(TextboxMessagesBackgroundViewport);
        }

        public void Add(string message)
        {
            SplitUpAndAddToTextboxMessages(message);
            // Consolidate drains every page, earlier Add calls included, into one string, and
            // splitting it again repacks all pages from the start.
            message = Consolidate();
            SplitUpAndAddToTextboxMessages(message);
        }

        private void SplitUpAndAddToTextboxMessages(string message)
        {
            message = message.Trim('\n', ' ');

            Vector2 size = InterfaceUtility.Vera32Font.MeasureString(message);
            if (size.Y > _messageBox.Y)
            {
                string[] split = message.Split('\n');
                string newMessage1 = string.Empty;
                string newMessage2 = string.Empty;
                // Lines come off the end one at a time until the head fits the height: a 5-line
                // text where 3 lines fit gives a 3-line head and a 2-line tail.
                int i = split.Length;
                bool fits = false;
                
                while (!fits)
                {
                    i--;

                    newMessage1 = string.Empty;
                    newMessage2 = string.Empty;
                    for (int j = 0; j < i; j++)
                    {
                        newMessage1 += split[j] + '\n';
                    }

                    for (int j = i; j < split.Length; j++)
                    {
                        newMessage2 += split[j] + '\n';
                    }

                    fits = InterfaceUtility.Vera32Font.MeasureString(newMessage1.TrimEnd('\n')).Y <= _messageBox.Y;
                }

                // Head then tail, so pages stay in reading order; each part is split again in case
                // it is too wide or still too tall.
                SplitUpAndAddToTextboxMessages(newMessage1);
                SplitUpAndAddToTextboxMessages(newMessage2);
            }
            // A line too wide with no space left to break at is kept whole, wider than the box.
            else if (size.X > _messageBox.X && message.Contains(' '))
            {
                // Words come off the end the same way until the head fits the width; if 7 of 12
                // fit, those 7, a newline and the other 5 are split again, so the tail keeps
                // wrapping.
                string[] split = message.Split(' ');
                string newMessage1 = string.Empty;
                string newMessage2 = string.Empty;
                int i = split.Length;
                bool fits = false;

                while (!fits)
                {
                    i--;

                    newMessage1 = string.Empty;
                    newMessage2 = string.Empty;

                    for (int j = 0; j < i; j++)
                    {
                        newMessage1 += split[j] + ' ';
                    }

                    for (int j = i; j < split.Length; j++)
                    {
                        newMessage2 += split[j] + ' ';
                    }

                    // The first word always stays on the first line, even when it alone is too
                    // wide, so each pass breaks at one more space.
                    if (i == 1 || InterfaceUtility.Vera32Font.MeasureString(newMessage1.TrimEnd(' ')).X <= _messageBox.X)
                    {
                        message = message.Remove(0, newMessage1.TrimEnd(' ').Length);
                        fits = true;
                    }
                }
                SplitUpAndAddToTextboxMessages(newMessage1.TrimEnd(' ') + '\n' + newMessage2.TrimEnd(' '));
            }
            else
            {
                _textboxMessages.Add(message);
            }
        }

        /// <summary>
        /// Each page gets one trailing newline, so pages join with a single newline and the last
        /// one is trimmed when the result is split.
        /// </summary>
        private string Consolidate()
        {
            StringBuilder sb = new StringBuilder();
            TextboxMessages.ForEach(bm => sb.AppendFormat("{0}\n", bm));
            TextboxMessages.Clear();
            return sb.ToString();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            TextboxMessagesBackground.Draw(spriteBatch);
            
            // First throws on an empty list, so Draw needs at least one page queued by Add.
            spriteBatch.DrawString(InterfaceUtility.Vera32Font, TextboxMessages.First(), _textStartPosition, InterfaceUtility.EnabledTextColor());
        }
    }
}
