using System.Collections.Generic;
using UnityEngine;

// The gem board shared by both players. Cells hold a gem type as the resource index: 0 moon, 1 star, 2 sun,
// 3 power (-1 empty); row 0 is the bottom. New gems are drawn by the weights of boardModifier.
public class BoardState : MonoBehaviour
{
    public const int EMPTY = -1;
    public const int POWER = 3;

    public BattleState battleState;
    public int width = 8;
    public int height = 8;
    public int[] gems;

    public int baseGemWeight = 30;
    public int basePowerWeight = 5;
    public BoardModifier boardModifier;

    // matched or broken gems: moon, star, sun, power, and the number of matches
    public int[] gemStats;
    public List<ModeBaseObj> gameModes;
    public bool isEnded;

    public void SetGameModes(List<ModeBaseObj> gameModes)
    {
        this.gameModes = gameModes;
    }

    // spawn weights: the base weights and both teams' passive board modifiers
    public void SetupBoardModifiers()
    {
        boardModifier = new BoardModifier(baseGemWeight, baseGemWeight, baseGemWeight, basePowerWeight);
        boardModifier.MergeModifier(battleState.GetPassiveBoardModifiers());
        gems = new int[width * height];
        ClearGems();
    }

    public void AddPowerBlockModifiers(int amount)
    {
        boardModifier.MergeModifier(new BoardModifier(0, 0, 0, amount));
    }

    public void ClearGems()
    {
        for (int i = 0; i < gems.Length; i++)
        {
            gems[i] = EMPTY;
        }
    }

    // fills the empty cells; a fully empty board is filled without ready-made matches
    public void SpawnGems()
    {
        bool fresh = true;
        foreach (int gem in gems)
        {
            if (gem != EMPTY)
                fresh = false;
        }
        for (int i = 0; i < gems.Length; i++)
        {
            if (gems[i] != EMPTY)
                continue;
            int tries = 0;
            do
            {
                gems[i] = RandomGem();
                tries++;
            } while (fresh && tries < 20 && MatchesAt(i));
        }
    }

    int RandomGem()
    {
        int total = 0;
        for (int t = 0; t < 4; t++)
        {
            total += Mathf.Max(0, boardModifier.gemModifiers[t]);
        }
        int roll = Random.Range(0, Mathf.Max(1, total));
        for (int t = 0; t < 4; t++)
        {
            roll -= Mathf.Max(0, boardModifier.gemModifiers[t]);
            if (roll < 0)
                return t;
        }
        return Random.Range(0, 3);
    }

    // true when the cell closes a line of three to its left or below (as filled from the bottom left)
    bool MatchesAt(int index)
    {
        int x = index % width;
        int y = index / width;
        int gem = gems[index];
        bool row = x >= 2 && gems[index - 1] == gem && gems[index - 2] == gem;
        bool column = y >= 2 && gems[index - width] == gem && gems[index - 2 * width] == gem;
        return row || column;
    }

    // marks every gem in a line of three or more of one type; returns the number of lines
    int FindMatches(bool[] matched)
    {
        int lines = 0;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                lines += MarkLine(x, y, 1, 0, matched);
                lines += MarkLine(x, y, 0, 1, matched);
            }
        }
        return lines;
    }

    int MarkLine(int x, int y, int dx, int dy, bool[] matched)
    {
        int gem = gems[y * width + x];
        if (gem == EMPTY)
            return 0;
        int px = x - dx, py = y - dy;
        if (px >= 0 && py >= 0 && gems[py * width + px] == gem)
            return 0; // not the start of the line
        int length = 0;
        while (x + dx * length < width && y + dy * length < height && gems[(y + dy * length) * width + x + dx * length] == gem)
            length++;
        if (length < 3)
            return 0;
        if (matched != null)
        {
            for (int i = 0; i < length; i++)
                matched[(y + dy * i) * width + x + dx * i] = true;
        }
        return 1;
    }

    public bool IsAdjacent(int from, int to)
    {
        if (from < 0 || to < 0 || from >= gems.Length || to >= gems.Length)
            return false;
        int dx = from % width - to % width;
        int dy = from / width - to / width;
        return dx * dx + dy * dy == 1;
    }

    // a move: swaps two adjacent gems when that makes a match
    public bool SwapGems(int from, int to)
    {
        if (isEnded || !IsAdjacent(from, to) || gems[from] == EMPTY || gems[to] == EMPTY)
            return false;
        Swap(from, to);
        if (FindMatches(null) == 0)
        {
            Swap(from, to);
            return false;
        }
        return true;
    }

    void Swap(int from, int to)
    {
        int gem = gems[from];
        gems[from] = gems[to];
        gems[to] = gem;
    }

    // removes the matched gems, lets the rest fall; returns the count per type and the number of lines (the combo)
    public int[] ResolveMatches(out int lines)
    {
        bool[] matched = new bool[gems.Length];
        lines = FindMatches(matched);
        int[] counts = new int[4];
        for (int i = 0; i < gems.Length; i++)
        {
            if (matched[i])
            {
                counts[gems[i]]++;
                gems[i] = EMPTY;
            }
        }
        AddStats(counts);
        gemStats[4] += lines;
        Collapse();
        return counts;
    }

    // breaks up to the modifier's number of gems of each type at random; returns the count broken per type
    public int[] BreakGems(BoardModifier modifier)
    {
        int[] counts = new int[4];
        for (int t = 0; t < 4; t++)
        {
            List<int> cells = new List<int>();
            for (int i = 0; i < gems.Length; i++)
            {
                if (gems[i] == t)
                    cells.Add(i);
            }
            for (int n = 0; n < modifier.gemModifiers[t] && cells.Count > 0; n++)
            {
                int pick = Random.Range(0, cells.Count);
                gems[cells[pick]] = EMPTY;
                cells.RemoveAt(pick);
                counts[t]++;
            }
        }
        AddStats(counts);
        Collapse();
        return counts;
    }

    void AddStats(int[] counts)
    {
        for (int t = 0; t < 4; t++)
        {
            gemStats[t] += counts[t];
        }
    }

    void Collapse()
    {
        for (int x = 0; x < width; x++)
        {
            int target = 0;
            for (int y = 0; y < height; y++)
            {
                int gem = gems[y * width + x];
                if (gem == EMPTY)
                    continue;
                gems[y * width + x] = EMPTY;
                gems[target * width + x] = gem;
                target++;
            }
        }
    }

    // every move that makes a match, as {from, to, matched gems, power gems matched}
    public List<int[]> GetValidMoves()
    {
        List<int[]> moves = new List<int[]>();
        for (int i = 0; i < gems.Length; i++)
        {
            int[] neighbours = { i % width < width - 1 ? i + 1 : -1, i + width < gems.Length ? i + width : -1 };
            foreach (int j in neighbours)
            {
                if (j < 0 || gems[i] == EMPTY || gems[j] == EMPTY || gems[i] == gems[j])
                    continue;
                Swap(i, j);
                bool[] matched = new bool[gems.Length];
                if (FindMatches(matched) > 0)
                {
                    int count = 0, power = 0;
                    for (int k = 0; k < gems.Length; k++)
                    {
                        if (!matched[k])
                            continue;
                        count++;
                        if (gems[k] == POWER)
                            power++;
                    }
                    moves.Add(new int[] { i, j, count, power });
                }
                Swap(i, j);
            }
        }
        return moves;
    }

    public bool HasValidMove()
    {
        return GetValidMoves().Count > 0;
    }
}
