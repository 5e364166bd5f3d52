namespace Solex
{
    public static class DifficultyLevels
    {
        /// <summary>How expert a user must be to need the setting.</summary>
        public enum Difficulty { Basic, NORMAL, EXPERT }
    }
}
