/*
 * Lays out and draws text containing inline icon and colour tags inside a rectangle. Set stores
 * the text and runs three passes in order: ParseStringToChunks splits it into string, space,
 * newline, icon and colour chunks, MeasureChunks sizes each chunk, and ArrangeChunks word-wraps
 * the chunks within bounds and shifts each line for the justification. Render walks the chunks,
 * drawing strings and icons at their arranged positions and switching colour at colour chunks. The
 * chunk array is reused between texts, and chunkCount marks how many chunks belong to the current
 * one.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using IxviLix.Utils;
using IxviLix.Gfx;

namespace IxviLix.Menu
{
    public class TextWindow
    {
        Assets assets;

        public enum Justification 
        {
            Left,
            Right,
            Centre
        }

        SpriteFont font;
        Rectangle bounds;
        String text;
        Justification justification;

        /// <summary>
        /// Starts at 100 chunks and grows to the text's length, which no text's chunks can exceed.
        /// </summary>
        TextWindowChunk[] chunks = new TextWindowChunk[100];
        /// <summary>
        /// Number of chunks in use; it is -1 after Reset, which leaves Render's loop empty until
        /// the next Set.
        /// </summary>
        int chunkCount;

        Point spaceSize;
        TextWindowChunk.Types scanMode;

        public TextWindow(Assets assets)
        {
            this.assets = assets;
            // Setting the count to the full array length first makes Reset visit every
            // preallocated chunk.
            this.chunkCount = chunks.Length;
            this.Reset();
        }


        /// <summary>
        /// Same as the justified overload, using Left. The passes must run in this order: measuring
        /// reads the text each chunk got while parsing, and arranging needs the measured widths.
        /// </summary>
        public void Set(String text, SpriteFont font, Rectangle bounds)
        {
            this.text = text;
            this.font = font;
            this.bounds = bounds;
            this.justification = Justification.Left;
            this.chunkCount = 0;
            // Measured once per call because MeasureChunks gives every space chunk this size.
            Vector2 spaceSize = font.MeasureString(" ");
            this.spaceSize = new Point((int)spaceSize.X, (int)spaceSize.Y);
            ParseStringToChunks();
            MeasureChunks();
            ArrangeChunks();
        }

        public void Set(String text, SpriteFont font, Rectangle bounds, Justification justification)
        {
            this.text = text;
            this.font = font;
            this.bounds = bounds;
            this.justification = justification;
            this.chunkCount = 0;
            Vector2 spaceSize = font.MeasureString(" ");
            this.spaceSize = new Point((int)spaceSize.X, (int)spaceSize.Y);
            ParseStringToChunks();
            MeasureChunks();
            ArrangeChunks();
        }

        public void Reset()
        {
            // Only the current text's chunks are reset; the next Set restarts the count at 0.
            for (int i = 0; i < this.chunkCount; i++)
            {
                chunks[i].Reset();
            }
            this.chunkCount = -1;
        }


        public void Render(Gfx.Data gfx, Color color)
        {
            // A colour chunk changes lastColor for every chunk after it; space and newline chunks
            // are never drawn.
            Color lastColor = color;
            Point origin = new Point(bounds.X, bounds.Y);
            for (int i = 0; i < this.chunkCount; i++)
            {
                switch (chunks[i].Type)
                { 
                    case TextWindowChunk.Types.None:
                    case TextWindowChunk.Types.Icon:
                        Spr.Do(gfx, chunks[i].Tex, chunks[i].Bounds.X, chunks[i].Bounds.Y, lastColor);
                        break;
                    case TextWindowChunk.Types.Colour:
                        // The tag text ori returns to the colour passed in; any other tag's colour
                        // keeps the passed-in alpha, so fading the whole window also fades its
                        // coloured parts.
                        if (chunks[i].Text == "ori")
                        {
                            lastColor = color;
                        }
                        else
                        {
                            lastColor = chunks[i].Color;
                            lastColor.A = color.A;
                        }
                        break;
                    case TextWindowChunk.Types.String:
                        gfx.CurrentSprites.Batch.DrawString(font, chunks[i].Text, new Vector2(chunks[i].Bounds.X, chunks[i].Bounds.Y), lastColor);
                        break;
                    default:
                        break;
                    
                    
                }
            }
        }

        /// <summary>
        /// Scans the text once, appending chunks; scanMode holds the kind of chunk being read and
        /// chunkStart the index where it began. For example, 'hi you' gives String 0..2, Space at
        /// 2, then String 3..6, emitted after the loop.
        /// </summary>
        void ParseStringToChunks()
        {
            int iter = 0;
            char c;
            int end;
            this.scanMode = TextWindowChunk.Types.None;
            int chunkStart = 0;
            if (chunks.Length < this.text.Length) { Array.Resize(ref chunks, this.text.Length); }
            for (end = this.text.Length; ; ) // whee
            {
                if (iter == end) { break; }
                c = text[iter];

                switch (this.scanMode)
                {
                    case TextWindowChunk.Types.None:
                        break;
                    case TextWindowChunk.Types.NewLine:
                        break;
                    case TextWindowChunk.Types.Space:
                        break;
                    case TextWindowChunk.Types.String:
                        // A space, newline or tag start ends the current word; the word is emitted
                        // here, and the same character is then handled by the checks below.
                        if (c == '{' || c == ' ' || c == '\n') 
                        {
                            if (this.scanMode == TextWindowChunk.Types.String)
                            {
                                chunks[this.chunkCount].Type = TextWindowChunk.Types.String;
                                chunks[this.chunkCount].StartIdx = chunkStart;
                                chunks[this.chunkCount].EndIdx = iter;
                                chunks[this.chunkCount].CalcText(this.text);
                                this.chunkCount++;
                                this.scanMode = TextWindowChunk.Types.None;
                                chunkStart = iter;
                            }
                        }
                        break;
                    case TextWindowChunk.Types.Icon:
                        // The tag header has already been skipped, so the name runs from
                        // chunkStart to the closing '}'; after iter steps past it, continue
                        // bypasses the checks below.
                        while (text[iter] != '}') { iter++; }
                        chunks[this.chunkCount].Type = TextWindowChunk.Types.Icon;
                        chunks[this.chunkCount].StartIdx = chunkStart;
                        chunks[this.chunkCount].EndIdx = iter;
                        chunks[this.chunkCount].CalcText(this.text);
                        this.chunkCount++;
                        this.scanMode = TextWindowChunk.Types.None;
                        iter++;
                        chunkStart = iter;
                        continue;
                    case TextWindowChunk.Types.Colour:
                        // Same as the icon case, but it produces a Colour chunk whose text
                        // SetColour later reads.
                        while (text[iter] != '}') { iter++; }
                        chunks[this.chunkCount].Type = TextWindowChunk.Types.Colour;
                        chunks[this.chunkCount].StartIdx = chunkStart;
                        chunks[this.chunkCount].EndIdx = iter;
                        chunks[this.chunkCount].CalcText(this.text);
                        this.chunkCount++;
                        this.scanMode = TextWindowChunk.Types.None;
                        iter++;
                        chunkStart = iter;
                        continue;
                    default:
                        break;
                }

                if (c == ' ')
                {
                    // A space gets its own chunk so ArrangeChunks can wrap at it; its start and
                    // end index are both the space's position.
                    chunks[this.chunkCount].Type = TextWindowChunk.Types.Space;
                    chunks[this.chunkCount].StartIdx = chunkStart;
                    chunks[this.chunkCount].EndIdx = iter;
                    chunks[this.chunkCount].CalcText(this.text);
                    this.chunkCount++;
                    this.scanMode = TextWindowChunk.Types.None;
                    iter++;
                    chunkStart = iter;
                }
                else
                {
                    if (c == '\n')
                    {
                        // iter is advanced before the chunk is stored, so the newline chunk ends
                        // just past the newline; chunkStart moves by one so a following word
                        // starts after it.
                        iter++;
                        chunks[this.chunkCount].Type = TextWindowChunk.Types.NewLine;
                        chunks[this.chunkCount].StartIdx = chunkStart;
                        chunks[this.chunkCount].EndIdx = iter;
                        chunks[this.chunkCount].CalcText(this.text);
                        this.chunkCount++;
                        chunkStart++;
                    }
                    else
                    {
                        if (c == '{')
                        {
                            // Reads the tag letter, 'i' for icon or 'c' for colour; adding 2 skips
                            // that letter and the character after it, so the tag's name starts at
                            // chunkStart.
                            iter++;
                            c = text[iter];
                            if (c == 'i')
                            {
                                this.scanMode = TextWindowChunk.Types.Icon;
                            }
                            else if (c == 'c')
                            {
                                this.scanMode = TextWindowChunk.Types.Colour;
                            }
                            iter += 2;
                            chunkStart = iter;
                        }
                        else
                        {
                            // Any other character starts or continues a word; chunkStart stays
                            // where the previous chunk ended.
                            this.scanMode = TextWindowChunk.Types.String;
                            iter++;
                        }
                    }
                }
            }
            // A word that runs to the end of the text has no terminator, so it is emitted here.
            if (this.scanMode == TextWindowChunk.Types.String)
            {
                chunks[this.chunkCount].Type = TextWindowChunk.Types.String;
                chunks[this.chunkCount].StartIdx = chunkStart;
                chunks[this.chunkCount].EndIdx = iter;
                chunks[this.chunkCount].CalcText(this.text);
                this.chunkCount++;
                this.scanMode = TextWindowChunk.Types.None;
                chunkStart = iter;
            }
        }

        void MeasureChunks()
        {
            for (int i = 0; i < this.chunkCount; i++)
            {
                switch (chunks[i].Type)
                {
                    case TextWindowChunk.Types.None:
                        break;
                    case TextWindowChunk.Types.NewLine:
                        // Newline and colour chunks take no space in the layout.
                        chunks[i].Bounds = new Rectangle();
                        break;
                    case TextWindowChunk.Types.Space:
                        chunks[i].Bounds = new Rectangle(0, 0, this.spaceSize.X, this.spaceSize.Y);
                        break;
                    case TextWindowChunk.Types.String:
                        Vector2 size = font.MeasureString(chunks[i].Text);
                        chunks[i].Bounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
                        break;
                    case TextWindowChunk.Types.Icon:
                        // The icon tag's name is used as the texture asset name, and the texture
                        // is kept on the chunk for Render.
                        Texture2D tex = assets.Tex(chunks[i].Text);
                        chunks[i].Bounds = new Rectangle(0, 0, tex.Width, tex.Height);
                        chunks[i].Tex = tex;
                        break;
                    case TextWindowChunk.Types.Colour:
                        chunks[i].Bounds = new Rectangle();
                        // SetColour runs once here, before Render reads the chunk's Color.
                        chunks[i].SetColour();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Places chunks left to right from the top-left of bounds, starting a new line at a
        /// newline chunk or when a space or string would pass the right edge, and justifies each
        /// finished line. Each new line moves down by the font's LineSpacing minus 5 pixels.
        /// </summary>
        void ArrangeChunks()
        {
            int lastLineStart = 0;
            int lineLength = 0;
            Point pos = new Point(bounds.X, bounds.Y);
            for (int i = 0; i < this.chunkCount; i++)
            {
                switch (chunks[i].Type)
                {
                    case TextWindowChunk.Types.Colour:
                        continue;
                    case TextWindowChunk.Types.Space: 
                    case TextWindowChunk.Types.String:
                        bool madeNewLine = false;
                        // Only spaces and strings wrap; icons are placed even when they overflow.
                        if (lineLength + chunks[i].Bounds.Width > bounds.Width)
                        {
                            
                            // A space ending the line is left out of the justified range and its
                            // width is taken off. With width 100, 'aa' 40, a space of 10 and 'bb'
                            // 60, 'bb' would reach 110, so the line is justified as 'aa' alone
                            // with length 40.
                            if (i > 0 && chunks[i - 1].Type == TextWindowChunk.Types.Space)
                            {
                                JustifyPreviousLine(lastLineStart, i - 1, lineLength - chunks[i - 1].Bounds.Width);
                            }
                            else
                            {
                                JustifyPreviousLine(lastLineStart, i, lineLength);
                            }

                            lastLineStart = i;
                            lineLength = 0;
                            pos.X = bounds.X;
                            pos.Y += font.LineSpacing - 5;
                            madeNewLine = true;
                        }
                        chunks[i].Bounds.X = pos.X;
                        chunks[i].Bounds.Y = pos.Y;

                        // A space that starts a new line is placed but adds no width, so the line
                        // begins at the following word.
                        if (!(chunks[i].Type == TextWindowChunk.Types.Space && madeNewLine))
                        {
                            pos.X += chunks[i].Bounds.Width;
                            lineLength += chunks[i].Bounds.Width;
                        }
                        break;
                    case TextWindowChunk.Types.NewLine:
                        // The newline chunk becomes the first entry of the next line's range; it
                        // has no width and is not drawn.
                        JustifyPreviousLine(lastLineStart, i, lineLength);
                        lastLineStart = i;
                        lineLength = 0;
                        pos.X = bounds.X;
                        pos.Y += this.font.LineSpacing - 5;
                        break;
                    case TextWindowChunk.Types.None:
                    case TextWindowChunk.Types.Icon:
                        chunks[i].Bounds.X = pos.X;
                        chunks[i].Bounds.Y = pos.Y;
                        lineLength += chunks[i].Bounds.Width;
                        pos.X += chunks[i].Bounds.Width;
                        break;
                    default:
                        break;
                }
            }
            // Justifies the last line, which no wrap or newline closed.
            if (lastLineStart != this.chunkCount)
            {
                JustifyPreviousLine(lastLineStart, this.chunkCount, lineLength);
            }
        }

        void JustifyPreviousLine(int start, int end, int lineLength)
        {
            // Only Left leaves positions alone.
            if (justification == TextWindow.Justification.Left) { return; }

            // Half the spare width for Centre, e.g. bounds 300 and line 200 move every chunk right
            // by 50; all of it for Right.
            int gap = (bounds.Width - lineLength) / (justification == TextWindow.Justification.Right ? 1 : 2);
            // end is exclusive, so each caller decides whether the chunk at the break is moved.
            for (int i = start; i < end; i++)
            {
                chunks[i].Bounds.X += gap;
            }
        }
    }
}
