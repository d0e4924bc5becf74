/*
 * Keeps an off-screen grid of colored character cells and writes it to the console in one pass.
 * DrawCircle, DrawTriangle and DrawPixel take world positions and map them through the viewport
 * (center ViewportPosition, extent ViewportSize). The methods ending in Screen take buffer cell
 * positions directly. Filled shapes are triangles rasterized by DrawTriangleScreen, and every
 * write discards cells outside the buffer. Render prints the buffer and then clears it, so callers
 * redraw everything before each Render.
 */
using System;
using System.Linq;

namespace SuperCoolApp
{
    class Screen
    {
        /// <summary>
        /// One console cell; a null argument to a draw method leaves the matching field unchanged,
        /// so a shape can recolor a cell and keep its character.
        /// </summary>
        struct Pixel
        {
            public char Character;
            public ConsoleColor ForegroundColor;
            public ConsoleColor BackgroundColor;
        }

        public int BufferWidth;
        public int BufferHeight;
        /// <summary>
        /// Static, so all Screen instances share this one [x, y] array, sized by the most recently
        /// constructed Screen.
        /// </summary>
        static Pixel[,] BackBuffer;

        public Vector2 ViewportPosition;
        public Vector2 ViewportSize;
        public float AspectRatio;

        /// <summary>
        /// Colors last sent to the console, so Render only sets Console colors when a cell differs;
        /// they start White on Black, like a cleared cell.
        /// </summary>
        ConsoleColor CurrentForegroundColor = ConsoleColor.White;
        ConsoleColor CurrentBackgroundColor = ConsoleColor.Black;

        public Screen(int BufferWidth, int BufferHeight, Vector2 ViewportPosition, Vector2 ViewportSize)
        {
            this.BufferWidth = BufferWidth;
            this.BufferHeight = BufferHeight;
            BackBuffer = new Pixel[this.BufferWidth,this.BufferHeight];

            this.ViewportPosition = ViewportPosition;
            this.ViewportSize = ViewportSize;
            this.AspectRatio = this.ViewportSize.X / this.ViewportSize.Y;
            // A new Pixel array holds '\0' characters with Black foregrounds, so the buffer is
            // filled with spaces before any drawing.
            ClearBackBuffer();
        }

        public void Render()
        {
            for (int y = 0; y < BufferHeight; y++)
            {
                Console.SetCursorPosition(0, y);
                for (int x = 0; x < BufferWidth; x++)
                {
                    if (BackBuffer[x, y].BackgroundColor != CurrentBackgroundColor)
                    {
                        Console.BackgroundColor = BackBuffer[x, y].BackgroundColor;
                        CurrentBackgroundColor = BackBuffer[x, y].BackgroundColor;
                    }
                    // A space shows no foreground, so the foreground is only switched for visible
                    // characters, saving console calls.
                    if ((BackBuffer[x, y].ForegroundColor != CurrentForegroundColor) && BackBuffer[x, y].Character != ' ')
                    {
                        Console.ForegroundColor = BackBuffer[x, y].ForegroundColor;
                        CurrentForegroundColor = BackBuffer[x, y].ForegroundColor;
                    }
                    Console.Write(BackBuffer[x, y].Character);
                }
            }
            // Every frame starts blank, so anything not redrawn before the next Render disappears.
            ClearBackBuffer();
        }

        void ClearBackBuffer()
        {
            for (int y = 0; y < BufferHeight; y++)
            {
                for (int x = 0; x < BufferWidth; x++)
                {
                    BackBuffer[x, y].ForegroundColor = ConsoleColor.White;
                    BackBuffer[x, y].BackgroundColor = ConsoleColor.Black;
                    BackBuffer[x, y].Character = ' ';
                }
            }
        }

        /// <summary>
        /// Fills a world-space circle as a fan of 12 triangles around the center. 6.28318 is about
        /// 2π, so triangle i spans angles 2πi/12 to 2π(i+1)/12. The modulo closes the last edge
        /// back at angle 0.
        /// </summary>
        public void DrawCircle(Vector2 center, float radius, char? character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            float NumberOfVerticies = 12;

            for (int i = 0; i < NumberOfVerticies; i++)
            {
                DrawTriangle(
                center, 
                center + new Vector2((float)Math.Cos(6.28318 * (i / NumberOfVerticies))*radius,
                (float)Math.Sin(6.28318 * (i / NumberOfVerticies)) * radius), 
                center + new Vector2((float)Math.Cos(6.28318 * ((i+1) % NumberOfVerticies / NumberOfVerticies)) * radius,
                (float)Math.Sin(6.28318 * ((i + 1) % NumberOfVerticies / NumberOfVerticies)) * radius),
                character,
                ForegroundColor, BackgroundColor);
            }
        }

        public void DrawTriangle(Vector2 v1, Vector2 v2, Vector2 v3, char? character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            
            DrawTriangleScreen( GetScreenPosition(v1), GetScreenPosition(v2), GetScreenPosition(v3), character, ForegroundColor, BackgroundColor);
        }

        /// <summary>
        /// Rejects positions outside the viewport rectangle (left and top edges included, right and
        /// bottom excluded), then scales into cells. With Main's setup, world (10.7, 3.2) gives P0
        /// = (0, 0) and cell (10, 3).
        /// </summary>
        public void DrawPixel(Vector2 Position, char? Character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            Vector2 P0 = ViewportPosition - ViewportSize * 0.5f;
            Vector2 P1 = ViewportPosition + ViewportSize * 0.5f;

            if (Position.X >= P0.X && Position.X < (P1.X) && Position.Y >= P0.Y && Position.Y < (P1.Y))
            {
                int X = (int)((Position.X - P0.X) / ViewportSize.X * BufferWidth);
                int Y = (int)((Position.Y - P0.Y) / ViewportSize.Y * BufferHeight);

                if (X >= 0 && X < BufferWidth && Y >= 0 && Y < BufferHeight)
                {
                    if (Character != null)
                        BackBuffer[X, Y].Character = Character.Value;
                    if (ForegroundColor != null)
                        BackBuffer[X, Y].ForegroundColor = ForegroundColor.Value;
                    if (BackgroundColor != null)
                        BackBuffer[X, Y].BackgroundColor = BackgroundColor.Value;
                }
            }
        }

        /// <summary>
        /// Bresenham-style integer stepping between truncated buffer positions, both ends included.
        /// The axis with the larger change advances every step. cnt gathers the minor change, and
        /// each time it reaches the major length both axes step via dx1/dy1. From (0,0) to (4,2) it
        /// draws (0,0), (1,1), (2,1), (3,2), (4,2).
        /// </summary>
        public void DrawLineScreen(Vector2 v1, Vector2 v2, char? Character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            int x, y, dx, dy, dx1 = 0, dy1 = 0;
            x = (int)v1.X;
            y = (int)v1.Y;
            dx = (int)(v2.X - v1.X);
            dy = (int)(v2.Y - v1.Y);


            int dxabs, dyabs, x_inc = 0, y_inc = 0;
            int cnt;

            if (dx < 0) dx1 = -1;
            else if (dx > 0) dx1 = 1;

            if (dy < 0) dy1 = -1;
            else if (dy > 0) dy1 = 1;

            if (dx < 0) x_inc = -1;
            else if (dx > 0) x_inc = 1;

            dxabs = Math.Abs(dx);
            dyabs = Math.Abs(dy);

            // For steep or exactly diagonal lines y becomes the major axis, the two lengths swap,
            // and non-diagonal steps move only y.
            if (dxabs <= dyabs)
            {
                dxabs = Math.Abs(dy);
                dyabs = Math.Abs(dx);
                if (dy < 0) y_inc = -1;
                else if (dy > 0) y_inc = 1;

                x_inc = 0;
            }


            // Starting at half the major length centers the minor-axis steps instead of bunching
            // them at one end.
            cnt = dxabs >> 1;

            int n = 0;
            while (n <= dxabs)
            {
                DrawPixelScreen(new Vector2(x, y), Character, ForegroundColor, BackgroundColor);
                cnt += dyabs;
                if (cnt >= dxabs)
                {
                    cnt -= dxabs;
                    x += dx1;
                    y += dy1;
                }
                else
                {
                    x += x_inc;
                    y += y_inc;
                }
                n++;
            }
        }


        /// <summary>
        /// Chooses a character from the ratio a = dx/dy. The thresholds near ±2.414 and ±0.414 are
        /// the tangents of 67.5 and 22.5 degrees, so each character covers 45 degrees of direction.
        /// Console rows grow downward, so a positive ratio gets '\'. Examples: d = (3, 3) gives
        /// '\', (1, 5) gives '|', (6, 1) gives '-'. A zero-length line keeps '.' and draws one
        /// cell.
        /// </summary>
        public void DrawLineScreenAdvanced(Vector2 v1, Vector2 v2, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            char Character = '.';

            Vector2 d = v2 - v1;
            if (d.LengthSquared > 0)
            {
                if (d.Y == 0)
                {
                    Character = '-';
                }
                else
                {
                    float a = d.X / d.Y;
                    if (a > 2.4142158f)
                    {
                        Character = '-';
                    }
                    else if (a > 0.41421473f)
                    {
                        Character = '\\';
                    }
                    else if (a > -0.41421163f)
                    {
                        Character = '|';
                    }
                    else if (a > -2.4141977f)
                    {
                        Character = '/';
                    }
                    else
                    {
                        Character = '-';
                    }
                }
            }
            DrawLineScreen(v1, v2, Character, ForegroundColor, BackgroundColor);
        }

        /// <summary>
        /// Same 12-triangle fan as DrawCircle, but in buffer cells with no viewport mapping.
        /// </summary>
        public void DrawCircleScreen(Vector2 Center, float Radius, char? Character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            float NumberOfVerticies = 12;

            for (int i = 0; i < NumberOfVerticies; i++)
            {
                DrawTriangleScreen(
                Center,
                Center + new Vector2((float)Math.Cos(6.28318 * (i / NumberOfVerticies)) * Radius,
                (float)Math.Sin(6.28318 * (i / NumberOfVerticies)) * Radius),
                Center + new Vector2((float)Math.Cos(6.28318 * ((i + 1) % NumberOfVerticies / NumberOfVerticies)) * Radius,
                (float)Math.Sin(6.28318 * ((i + 1) % NumberOfVerticies / NumberOfVerticies)) * Radius),
                Character,
                ForegroundColor, BackgroundColor);
            }
        }

        /// <summary>
        /// Draws an octagon outline of eight DrawLineScreenAdvanced segments in buffer cells. The
        /// 0.3927 offset is π/8, placing vertices at ±22.5 degrees around each axis. Edges
        /// therefore come out horizontal, vertical or diagonal, each matching one line character.
        /// </summary>
        public void DrawCircleOutlineScreen(Vector2 Center, float Radius, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            float NumberOfVerticies = 8;

            for (int i = 0; i < NumberOfVerticies; i++)
            {
                DrawLineScreenAdvanced(
                Center + new Vector2((float)Math.Cos(6.28318 * (i / NumberOfVerticies) + 0.3926987648010254) * Radius,
                (float)Math.Sin(6.28318 * (i / NumberOfVerticies) + 0.3926987648010254) * Radius),
                Center + new Vector2((float)Math.Cos(6.28318 * ((i + 1) % NumberOfVerticies / NumberOfVerticies) + 0.3926987648010254) * Radius,
                (float)Math.Sin(6.28318 * ((i + 1) % NumberOfVerticies / NumberOfVerticies) + 0.3926987648010254) * Radius),
                ForegroundColor, BackgroundColor);
            }

            // Runs after all segments so the '#' corners overwrite the line characters at shared
            // endpoints.
            for (int i = 0; i < NumberOfVerticies; i++)
            {
                DrawPixelScreen(
                Center + new Vector2((float)Math.Cos(6.28318 * (i / NumberOfVerticies) + 0.3926987648010254) * Radius,
                (float)Math.Sin(6.28318 * (i / NumberOfVerticies) + 0.3926987648010254) * Radius),
                '#', ForegroundColor, BackgroundColor);
            }
        }

        /// <summary>
        /// Tests each integer point in the triangle's bounding box, clamped to the buffer. It
        /// solves P = u·(v2 − v1) + v·(v3 − v1) by cross products and draws when u ≥ 0, v ≥ 0 and u
        /// + v ≤ 1. Dividing by CT makes either winding order work. A degenerate triangle has CT =
        /// 0, so u or v becomes NaN or infinite and no cell passes.
        /// </summary>
        public void DrawTriangleScreen(Vector2 v1, Vector2 v2, Vector2 v3, char? Character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            float MaxX = Math.Min(BufferWidth, Math.Max(v1.X, Math.Max(v2.X, v3.X))), MinX = Math.Max(0, Math.Min(v1.X, Math.Min(v2.X, v3.X))), MaxY = Math.Min(BufferHeight, Math.Max(v1.Y, Math.Max(v2.Y, v3.Y))), MinY = Math.Max(0, Math.Min(v1.Y, Math.Min(v2.Y, v3.Y)));

            Vector2 X = v2 - v1;
            Vector2 Y = v3 - v1;

            // Cells are sampled at their integer corner, not their center. x can reach BufferWidth
            // and y BufferHeight, which DrawPixelScreen discards.
            for (int x = (int)MinX; x <= MaxX; x++)
            {
                for (int y = (int)MinY; y <= MaxY; y++)
                {
                    Vector2 P = new Vector2(x, y) - v1;

                    var C1 = Vector2.CrossProduct(P, Y);
                    var C2 = Vector2.CrossProduct(X, P);
                    var CT = Vector2.CrossProduct(X, Y);

                    var u = C1 / CT;
                    var v = C2 / CT;

                    if (u >= 0 && v >= 0 && u + v <= 1)
                    {
                        DrawPixelScreen(new Vector2(x, y), Character, ForegroundColor, BackgroundColor);
                    }

                }
            }
        }

        /// <summary>
        /// Truncates the position to int, ignores cells outside the buffer, and leaves any field
        /// whose argument is null unchanged.
        /// </summary>
        public void DrawPixelScreen(Vector2 Position, char? Character, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            int x = (int)Position.X;
            int y = (int)Position.Y;

            if (x >= 0 && x < BufferWidth && y >= 0 && y < BufferHeight)
            {
                if (Character != null)
                    BackBuffer[x, y].Character = Character.Value;
                if (ForegroundColor != null)
                    BackBuffer[x, y].ForegroundColor = ForegroundColor.Value;
                if (BackgroundColor != null)
                    BackBuffer[x, y].BackgroundColor = BackgroundColor.Value;
            }
        }

        /// <summary>
        /// Writes Text left to right on one row with no wrapping, dropping characters outside the
        /// buffer. The character is always written; only the colors are optional.
        /// </summary>
        public void DrawString(Vector2 Position, string Text, ConsoleColor? ForegroundColor = null, ConsoleColor? BackgroundColor = null)
        {
            int x = (int)Position.X;
            int y = (int)Position.Y;

            for (int n = 0; n < Text.Length; n++)
            {
                x = (int)Position.X + n;
                if (x >= 0 && x < BufferWidth && y >= 0 && y < BufferHeight)
                {
                    BackBuffer[x, y].Character = Text[n];
                    if (ForegroundColor != null)
                        BackBuffer[x, y].ForegroundColor = ForegroundColor.Value;
                    if (BackgroundColor != null)
                        BackBuffer[x, y].BackgroundColor = BackgroundColor.Value;
                }
            }
        }



        /// <summary>
        /// The viewport's top-left corner maps to (0, 0) and its far corner to (BufferWidth,
        /// BufferHeight), unclamped and untruncated. With Main's setup, world (10, 5) maps to (10,
        /// 5).
        /// </summary>
        public Vector2 GetScreenPosition(Vector2 WorldPosition)
        {
            Vector2 WorldOrigin = ViewportPosition - (ViewportSize * 0.5f);
            return new Vector2(((WorldPosition.X - WorldOrigin.X) / ViewportSize.X) * BufferWidth, ((WorldPosition.Y - WorldOrigin.Y) / ViewportSize.Y) * BufferHeight);
        }

        /// <summary>
        /// Inverse of GetScreenPosition: scales back to viewport units and adds the viewport's
        /// top-left corner.
        /// </summary>
        public Vector2 GetWorldPosition(Vector2 ScreenPosition)
        {
            Vector2 WorldOrigin = ViewportPosition - (ViewportSize * 0.5f);
            return new Vector2(((ScreenPosition.X / BufferWidth) * ViewportSize.X) + WorldOrigin.X, ((ScreenPosition.Y / BufferHeight) * ViewportSize.Y) + WorldOrigin.Y);
        }
    }
}
