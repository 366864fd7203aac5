/*
 * Maps nine named board cells to scene Transforms so callers can get each cell's world position.
 */
using UnityEngine;

public class BoardGrid : MonoBehaviour {
    #region Custom Types

    public enum AnchorType {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BotLeft,
        BotCenter,
        BotRight
    }

    #endregion

    #region Properties

    [SerializeField]
    private Transform[] _Anchors;

    #endregion

    #region Public

    public Vector3 GetAnchorPosition (AnchorType type) {
        // The enum value is used as the array index, so _Anchors must follow AnchorType's order
        // and hold at least nine entries.
        return _Anchors[(int) type].position;
    }

    #endregion
}
