using System.Collections.Generic;

//chat character table: name, head (game/graphics/face/) and bubble frame (game/graphics/ui/) per character
public class DCharacter
{
    public List<Character> characters = new List<Character>();

    public DCharacter(OReadData read)
    {
        OVal.isOpenChat = true;//a game with chat keeps chat saves
        read.ReadInt();//length
        int n = read.ReadInt();
        for (int i = 0; i < n; i++)
            characters.Add(new Character(read));
    }

    public class Character
    {
        public string name;
        public string head;
        public string frame;

        public Character(OReadData read)
        {
            read.ReadInt();//length
            name = read.ReadString();
            head = read.ReadString();
            frame = read.ReadString();
        }
    }
}
