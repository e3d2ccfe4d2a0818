// Stand-in for XInputDotNetPure: a gamepad device that keeps the last vibration motor levels set per
// player, so a test can read them.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        static readonly float[] left = new float[4], right = new float[4];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            left[(int)playerIndex] = leftMotor;
            right[(int)playerIndex] = rightMotor;
        }

        // Host side: the last levels set for a player, and a reset to 0 for all.
        public static float LeftMotor(PlayerIndex playerIndex) => left[(int)playerIndex];
        public static float RightMotor(PlayerIndex playerIndex) => right[(int)playerIndex];
        public static void Reset()
        {
            System.Array.Clear(left);
            System.Array.Clear(right);
        }
    }
}
