/*
 * Runs a bouncing-ball animation in the console. Main sets up a Screen whose viewport maps world
 * units one to one onto a 79 by 24 cell buffer. It creates ten randomly sized, placed and colored
 * balls, the first a SuperBall. It then loops forever: update every ball, draw every ball, render,
 * with Render clearing the buffer after each frame.
 */
using System;
using System.Collections.Generic;

namespace SuperCoolApp
{
    class Ball
    {
        public Vector2 Position, Velocity;
        public float Radius;
        public ConsoleColor Color;
        public char? Character;

        public Ball(Vector2 Position, Vector2 Velocity, float Radius, ConsoleColor Color, char? Character)
        {
            this.Position = Position;
            this.Velocity = Velocity;
            this.Radius = Radius;
            this.Color = Color;
            this.Character = Character;
        }

        public virtual void Update()
        {
            // Dividing by Radius makes big balls slower: radius 1 moves the full Velocity per
            // update, radius 4 only a quarter of it.
            Position += Velocity * (1 / Radius);

            // Math.Abs sets the direction rather than flipping it, so a ball still past an edge on
            // the next update keeps heading back instead of reversing again.
            if (Position.X - Radius < 0)
                Velocity.X = Math.Abs(Velocity.X);
            else if (Position.X + Radius > 80)
                Velocity.X = -Math.Abs(Velocity.X);

            if (Position.Y - Radius < 0)
                Velocity.Y = Math.Abs(Velocity.Y);
            else if (Position.Y + Radius > 25)
                Velocity.Y = -Math.Abs(Velocity.Y);
        }

        public void Draw(Screen screen)
        {
            // Without a Character, Color goes in as the background and the cleared space stays, so
            // the ball shows as a solid colored disc.
            if (Character != null)
                screen.DrawCircle(Position, Radius, Character, Color);
            else
                screen.DrawCircle(Position, Radius, null, null, Color);
        }

    }

    class Program
    {
        static void Main(string[] args)
        {
            Screen screen = new Screen(79, 24, new Vector2(79,24) / 2, new Vector2(79,24));

            List<Ball> balls = new List<Ball>();
            Random random = new Random(DateTime.Now.Millisecond);

            for (int i = 0; i < 10; i++)
            {
                float radius = (float)(random.NextDouble() * 3) + 1;
                Vector2 position = new Vector2((float)random.NextDouble() * (screen.ViewportSize.X - radius * 2) + radius, (float)random.NextDouble() * (screen.ViewportSize.Y - radius * 2) + radius);
                Vector2 direction = Vector2.Normalize(new Vector2((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1));
                float speed = (float)random.NextDouble() + 0.5f;
                Vector2 velocity = direction * speed;
                // Next(1, 15) yields 1 to 14, so no ball is Black or White.
                ConsoleColor consoleColor = (ConsoleColor)random.Next(1, 15);
                bool hasCharacter = random.NextDouble() > 0.75;

                if (i == 0)
                {
                    balls.Add(new SuperBall(position, velocity, radius, consoleColor, hasCharacter ? 'O' : (char?)null));
                }
                else
                {
                    balls.Add(new Ball(position, velocity, radius, consoleColor, hasCharacter ? 'O' : (char?)null));
                }
            }
            while (true)
            {
                foreach (var ball in balls)
                {
                    ball.Update();
                }
                foreach (var ball in balls)
                {
                    ball.Draw(screen);
                }
                screen.Render();
            }
        }
    }
}
