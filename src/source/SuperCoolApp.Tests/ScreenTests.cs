/*
 * Tests Screen drawing, Ball and SuperBall motion, and console rendering. Each test draws into a
 * Screen and then either reads the private static BackBuffer cells through reflection or captures
 * the text that Render writes. In the captured frame the rows follow each other with no separator,
 * so on the 79-wide main screen cell (x, y) is at index y * 79 + x. Render is expected to clear
 * the buffer after writing it, so each test checks cells before it calls Render.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SuperCoolApp.Tests
{
    // Screen.BackBuffer is static, so every test that draws or renders stays in this one class.
    public class ScreenTests
    {
        /// <summary>
        /// Reads the BackBuffer array by reflection and indexes it as [x, y], then reads the public
        /// field named Field from the boxed pixel. A wrong field name makes GetField return null,
        /// and the next call then throws.
        /// </summary>
        static T Cell<T>(int x, int y, string Field)
        {
            Array buffer = (Array)typeof(Screen).GetField("BackBuffer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object pixel = buffer.GetValue(x, y);
            return (T)pixel.GetType().GetField(Field).GetValue(pixel);
        }

        static char Char(int x, int y)
        {
            return Cell<char>(x, y, "Character");
        }

        static ConsoleColor Background(int x, int y)
        {
            return Cell<ConsoleColor>(x, y, "BackgroundColor");
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter so the text Render writes can be inspected. The
        /// finally block puts the real writer back even if Render throws, so later output doesn't
        /// go into a discarded StringWriter.
        /// </summary>
        static string Render(Screen screen)
        {
            TextWriter output = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                screen.Render();
            }
            finally
            {
                Console.SetOut(output);
            }
            return writer.ToString();
        }

        static Screen MainScreen()
        {
            // This viewport maps world to screen one to one, as the first test asserts with (0,0)
            // and (79,24) mapping to themselves.
            return new Screen(79, 24, new Vector2(79, 24) / 2, new Vector2(79, 24));
        }

        [Fact]
        public void OneFrameAsMainPlaysItShowsTheBalls()
        {
            Screen screen = MainScreen();
            Ball[] balls =
            {
                new SuperBall(new Vector2(10, 10), new Vector2(4, 0), 2, ConsoleColor.Red, null),
                new Ball(new Vector2(40, 5), new Vector2(0, 2), 2, ConsoleColor.Yellow, 'O'),
            };

            Assert.Equal(Vector2.Zero, screen.GetScreenPosition(Vector2.Zero));
            Assert.Equal(new Vector2(79, 24), screen.GetScreenPosition(new Vector2(79, 24)));
            // Each ball moves by its velocity divided by its radius of 2: the SuperBall goes from
            // (10,10) to (12,10) and the 'O' ball from (40,5) to (40,6).
            foreach (var ball in balls)
                ball.Update();
            foreach (var ball in balls)
                ball.Draw(screen);

            // With a null character the SuperBall fills its circle with its color as the
            // background, and cell (13,10) is one cell from its new centre.
            Assert.Equal(balls[0].Color, Background(13, 10));
            string frame = Render(screen);

            Assert.Equal(79 * 24, frame.Length);
            Assert.Equal('O', frame[6 * 79 + 40]);
            // The filled ball's cells hold spaces, so only the character ball shows up in the
            // text.
            Assert.Equal(' ', frame[10 * 79 + 13]);
        }

        [Theory]
        [InlineData(1, 5, -1, 0, 1, 0)]
        [InlineData(79, 5, 1, 0, -1, 0)]
        [InlineData(77, 5, 1, 0, 1, 0)]
        [InlineData(10, 1, 0, -1, 0, 1)]
        [InlineData(10, 24, 0, 1, 0, -1)]
        public void BallMovesByVelocityOverRadiusAndTurnsAtTheEdges(float X, float Y, float VelocityX, float VelocityY, float ExpectedX, float ExpectedY)
        {
            Ball ball = new Ball(new Vector2(X, Y), new Vector2(VelocityX, VelocityY), 2, ConsoleColor.Red, null);

            ball.Update();

            // The expected position uses the incoming velocity even where the velocity turns. x 1
            // with velocity -1 ends at 0.5 with velocity +1, and x 79 ends at 79.5 with velocity
            // -1. x 77 ends at 77.5 and keeps +1. y 1 and y 24 turn the same way.
            Assert.Equal(new Vector2(X + VelocityX / 2, Y + VelocityY / 2), ball.Position);
            Assert.Equal(new Vector2(ExpectedX, ExpectedY), ball.Velocity);
        }

        [Fact]
        public void SuperBallPicksANewColorFromOneToFourteenEachFrame()
        {
            SuperBall ball = new SuperBall(new Vector2(40, 12), new Vector2(0.1f, 0.1f), 2, ConsoleColor.Black, null);
            bool changed = false;

            for (int i = 0; i < 50; i++)
            {
                ConsoleColor before = ball.Color;
                ball.Update();
                // As ints of ConsoleColor, 1 to 14 leaves out Black (0) and White (15).
                Assert.InRange((int)ball.Color, 1, 14);
                changed |= ball.Color != before;
            }
            Assert.True(changed);
        }

        [Fact]
        public void BallDrawsAFilledCircleOrACircleOfItsCharacter()
        {
            Screen screen = MainScreen();

            new Ball(new Vector2(10, 10), Vector2.Zero, 2, ConsoleColor.Cyan, null).Draw(screen);
            new Ball(new Vector2(40, 5), Vector2.Zero, 2, ConsoleColor.Cyan, 'O').Draw(screen);

            // With no character the circle is filled: (11,10), at distance 1, gets a Cyan
            // background and a space, while (13,10), at distance 3, stays Black.
            Assert.Equal(ConsoleColor.Cyan, Background(11, 10));
            Assert.Equal(' ', Char(11, 10));
            Assert.Equal(ConsoleColor.Black, Background(13, 10));
            // With 'O', each cell gets the character in the ball's color on a Black background.
            // (43,5), at distance 3, stays blank, and so does (43,10).
            Assert.Equal('O', Char(41, 5));
            Assert.Equal(ConsoleColor.Cyan, Cell<ConsoleColor>(41, 5, "ForegroundColor"));
            Assert.Equal(ConsoleColor.Black, Background(41, 5));
            Assert.Equal(' ', Char(43, 5));
            Assert.Equal(' ', Char(43, 10));
        }

        [Fact]
        public void WorldDrawingGoesThroughTheViewport()
        {
            // Here one world unit spans two cells. World centre (10,20) lands on screen (40,12),
            // so world (-10,14), which is 20 and 6 units away, lands 40 and 12 cells away at
            // (0,0).
            Screen screen = new Screen(80, 24, new Vector2(10, 20), new Vector2(40, 12));

            Assert.Equal(new Vector2(40, 12), screen.GetScreenPosition(new Vector2(10, 20)));
            Assert.Equal(new Vector2(10, 20), screen.GetWorldPosition(new Vector2(40, 12)));
            Assert.Equal(new Vector2(-5, 17), screen.GetWorldPosition(screen.GetScreenPosition(new Vector2(-5, 17))));

            screen.DrawPixel(new Vector2(-10, 14), 'a');
            // 'b' works out to screen x -0.4, y 6, and the test expects cell (0,6) to stay blank.
            screen.DrawPixel(new Vector2(-10.2f, 17), 'b');
            // The vertices map to screen (20,0), (40,0) and (20,12). (25,5) is inside, while at
            // row 10 the long edge is near x 23, which leaves (35,10) outside.
            screen.DrawTriangle(new Vector2(0, 14), new Vector2(10, 14), new Vector2(0, 20), 't');
            // The radius scales too: the centre maps to (60,18) and the radius to 4 cells, so
            // (63,18) is drawn and (66,18) is not.
            screen.DrawCircle(new Vector2(20, 23), 2, 'o');

            Assert.Equal('a', Char(0, 0));
            Assert.Equal(' ', Char(0, 6));
            Assert.Equal('t', Char(25, 5));
            Assert.Equal(' ', Char(35, 10));
            Assert.Equal('o', Char(63, 18));
            Assert.Equal(' ', Char(66, 18));
        }

        [Fact]
        public void LineScreenDrawsBothEndsStepByStep()
        {
            Screen screen = MainScreen();

            screen.DrawLineScreen(new Vector2(0, 0), new Vector2(4, 2), 'x');
            // This line runs upward from (12,4) to (10,0). The loop below expects column 10 + y /
            // 2 with integer division, so columns 10, 10, 11, 11 and 12 for rows 0 to 4, both ends
            // included.
            screen.DrawLineScreen(new Vector2(12, 4), new Vector2(10, 0), 'y');

            string frame = Render(screen);
            // The first line steps one row per two columns: row 0 gets column 0, row 1 columns 1–2
            // and row 2 columns 3–4.
            Assert.Equal("x    ", frame.Substring(0, 5));
            Assert.Equal(" xx  ", frame.Substring(79, 5));
            Assert.Equal("   xx", frame.Substring(2 * 79, 5));
            for (int y = 0; y <= 4; y++)
                Assert.Equal('y', frame[y * 79 + 10 + y / 2]);
        }

        [Theory]
        [InlineData(4, 0, '-')]
        [InlineData(4, 1, '-')]
        [InlineData(4, 4, '\\')]
        [InlineData(0, 4, '|')]
        [InlineData(-4, 4, '/')]
        [InlineData(-4, 1, '-')]
        [InlineData(0, 0, '.')]
        public void LineScreenAdvancedPicksTheCharacterBySlope(float X, float Y, char Expected)
        {
            Screen screen = MainScreen();

            // Only the start cell is checked. Rows grow downward, so (4,4), down and right, gets
            // '\\' and (-4,4), down and left, gets '/'. Mostly horizontal offsets such as (4,1)
            // get '-', and a zero-length line gets '.'.
            screen.DrawLineScreenAdvanced(new Vector2(20, 10), new Vector2(20 + X, 10 + Y));

            Assert.Equal(Expected, Char(20, 10));
        }

        [Fact]
        public void CircleOutlineScreenIsAnOctagonWithHashCorners()
        {
            Screen screen = MainScreen();

            // The right side at x 27 uses '|' and the bottom at y 17 uses '-'. The lower diagonals
            // use '/' and '\\', and '#' is expected at (27,13), between the right side and the
            // lower-right diagonal. The centre stays empty.
            screen.DrawCircleOutlineScreen(new Vector2(20, 10), 8);

            Assert.Equal('#', Char(27, 13));
            Assert.Equal('|', Char(27, 10));
            Assert.Equal('/', Char(25, 15));
            Assert.Equal('-', Char(20, 17));
            Assert.Equal('\\', Char(14, 15));
            Assert.Equal(' ', Char(20, 10));
        }

        [Fact]
        public void ScreenFillsAndTextAreClippedToTheBuffer()
        {
            Screen screen = MainScreen();

            // (78,23) is the last cell of the 79 by 24 buffer. (79,23) is one past it and must be
            // dropped without throwing, which the check for 'q' confirms.
            screen.DrawPixelScreen(new Vector2(78, 23), 'p');
            screen.DrawPixelScreen(new Vector2(79, 23), 'q');
            // Only the on-screen part is filled. The long edge runs along x + y = 20, so (15,3),
            // with sum 18, is inside and (15,6), with sum 21, is outside.
            screen.DrawTriangleScreen(new Vector2(-10, -10), new Vector2(30, -10), new Vector2(-10, 30), 't');
            // The radius is inclusive: (42,20), 2 from the centre, is drawn, and (43,20) is not.
            screen.DrawCircleScreen(new Vector2(40, 20), 2, 'o');
            // Text is clipped per character. "Hello" at x -2 loses "He" and shows "llo" from
            // column 0, and "World" at x 76 keeps "Wor" in columns 76–78.
            screen.DrawString(new Vector2(-2, 22), "Hello");
            screen.DrawString(new Vector2(76, 22), "World");

            Assert.Equal('t', Char(0, 0));
            Assert.Equal('t', Char(15, 3));
            Assert.Equal(' ', Char(15, 6));
            Assert.Equal('o', Char(40, 20));
            Assert.Equal('o', Char(42, 20));
            Assert.Equal(' ', Char(43, 20));
            string frame = Render(screen);
            Assert.Equal(79 * 24, frame.Length);
            Assert.Equal('p', frame[23 * 79 + 78]);
            Assert.DoesNotContain('q', frame);
            Assert.Equal("llo", frame.Substring(22 * 79, 3));
            Assert.Equal("Wor", frame.Substring(22 * 79 + 76, 3));
        }

        [Fact]
        public void RenderWritesTheBufferThenClearsIt()
        {
            Screen screen = MainScreen();
            screen.DrawPixelScreen(new Vector2(1, 0), 'A', ConsoleColor.Red, ConsoleColor.Blue);

            string first = Render(screen);

            Assert.Equal(" A", first.Substring(0, 2));
            // After Render the cell is back to a space with a White foreground and a Black
            // background, so a second Render of the untouched screen gives only spaces.
            Assert.Equal(' ', Char(1, 0));
            Assert.Equal(ConsoleColor.White, Cell<ConsoleColor>(1, 0, "ForegroundColor"));
            Assert.Equal(ConsoleColor.Black, Background(1, 0));
            Assert.Equal(new string(' ', 79 * 24), Render(screen));
        }
    }
}
