/*
 * Holds a position in a story: depth, story id and position, a sub-story flag, indent stack
 * strings, and an optional nested DLogic.
 */
namespace Assets.A.Module.Cloud
{
    public class DLogic
    {
        public int allDepth;
        public int Depth;
        public int StoryId;
        public int Pos;
        public int IsHaveSub;
        public string[] IndentStacks;
        /// <summary>
        /// Each DLogic can point to another through SubStory, forming a chain that ends at null.
        /// </summary>
        public DLogic SubStory;
        public DLogic(int depth, int storyId, int pos, int isHaveSub, string[] indentStacks, DLogic subStory)
        {
            Depth = allDepth;
            Depth = depth;
            StoryId = storyId;
            Pos = pos;
            IsHaveSub = isHaveSub;
            IndentStacks = indentStacks;
            SubStory = subStory;
        }

        public DLogic()
        {
            // allDepth has no initializer, so in a new instance this sets Depth to 0.
            Depth = allDepth;
        }
    }
}
