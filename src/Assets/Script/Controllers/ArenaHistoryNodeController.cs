/*
 * Fills one arena history row from an audit: the action, the formatted date, the new point total
 * with its signed change, and the new tier.
 */
using TMPro;
using UnityEngine;

public class ArenaHistoryNodeController : MonoBehaviour
{
    public TextMeshProUGUI actionText;
    public TextMeshProUGUI dateText;
    public TextMeshProUGUI pointsText;
    public TextMeshProUGUI tierText;

    public void SetNode(ArenaPointAuditObj arenaPointAudit)
    {
        actionText.text = arenaPointAudit.action;
        dateText.text = DateUtil.UnixTimeStampToDateTime(arenaPointAudit.timestamp).ToString("yyyy-MM-dd HH:mm");
        int delta = arenaPointAudit.toPoint - arenaPointAudit.fromPoint;
        // A negative delta carries its own sign, so only zero or more gets a "+". For example,
        // 1200 to 1185 shows "1185 (-15)".
        pointsText.text = arenaPointAudit.toPoint + " (" + (delta >= 0 ? "+" : "") + delta + ")";
        tierText.text = arenaPointAudit.toTier.ToString();
    }
}
