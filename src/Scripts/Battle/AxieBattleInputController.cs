using System.Collections.Generic;
using UnityEngine;

// A player's input: the board moves and skill taps of the player's buttons, or, for the opponent and in auto
// battle, the moves its AI chooses. Only the player whose axie has the turn is active.
public class AxieBattleInputController : MonoBehaviour
{
    public BattleState battleState;
    public bool isActive;
    public bool isAuto;
    public AIType aiType;
    public float aiTimer;

    public void SetActive(bool active)
    {
        isActive = active;
        aiTimer = 0f;
    }

    PlayerState GetPlayer()
    {
        return battleState.player1.inputController == this ? battleState.player1 : battleState.player2;
    }

    // the opponent is always played by the AI; player 1 in auto battle
    bool IsAI()
    {
        return isAuto || GetPlayer() != battleState.player1;
    }

    bool CanAct()
    {
        return enabled && isActive && !battleState.isAnimating && battleState.status == BattleStatus.Started && !battleState.board.isEnded;
    }

    // a swipe from one gem to its neighbour
    public void SwapGems(int from, int to)
    {
        if (!CanAct() || IsAI())
            return;
        MoveGems(from, to);
    }

    // a skill button: the player's axie in that slot casts when it has the turn and its skill is ready
    public void CastSkill(int axieIndex)
    {
        if (!CanAct() || IsAI())
            return;
        Cast(GetPlayer().axies[axieIndex]);
    }

    bool Cast(AxieState axieState)
    {
        if (!axieState.hasAxie || !axieState.skillReady || !axieState.Equals(battleState.currentAxie))
            return false;
        battleState.InitiateSkillCast(axieState);
        return true;
    }

    bool MoveGems(int from, int to)
    {
        if (!battleState.board.SwapGems(from, to))
            return false;
        battleState.isAnimating = true;
        battleState.player1.inputController.SetActive(false);
        battleState.player2.inputController.SetActive(false);
        BattleEventHelper.EnqueueEvent(new MatchGemsEvent());
        return true;
    }

    void Update()
    {
        if (!CanAct() || !IsAI())
            return;
        aiTimer += Time.deltaTime;
        if (aiTimer < TimerConstants.AI_MOVE_DURATION)
            return;
        aiTimer = 0f;

        // a ready skill is cast first, then the board move
        if (Cast(battleState.currentAxie))
            return;
        List<int[]> moves = battleState.board.GetValidMoves();
        if (moves.Count == 0)
            return;
        int[] move = moves[Random.Range(0, moves.Count)];
        if (aiType == AIType.Hard)
        {
            // the move that matches the most gems, power gems counting double
            foreach (int[] candidate in moves)
            {
                if (candidate[2] + candidate[3] > move[2] + move[3])
                    move = candidate;
            }
        }
        MoveGems(move[0], move[1]);
    }
}
