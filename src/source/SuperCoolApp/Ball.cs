/*
 * Defines a ball that moves and bounces like Ball but picks a new random console color, 1 to 14,
 * after every update.
 */
using System;

namespace SuperCoolApp
{
    class SuperBall : Ball
    {
        Random random;

        public SuperBall(Vector2 Position, Vector2 Velocity, float Radius, ConsoleColor Color, char? Character) : base(Position, Velocity, Radius, Color, Character)
        {
            random = new Random(DateTime.Now.Millisecond);
        }

        public override void Update()
        {
            base.Update();
            Color = (ConsoleColor)random.Next(1, 15);
        }
    }
}
