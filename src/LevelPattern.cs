/*
 * Describes one level chunk. In the editor, OnValidate calls RefreshData, which collects child
 * colliders and collectables, sets the fuel and magnet flags and the coin count, and recomputes
 * Bounds. Awake recomputes Bounds again from the serialized collider list. GroupName and Role
 * drive the order in which the generator chains patterns. ResetPattern re-arms every collectable
 * so a pooled pattern can be reused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Assertions;
using UnityEngine.Events;

[ExecuteInEditMode]
public class LevelPattern : MonoBehaviour
{
    #region Enums

    public enum GroupRole
    {
        Start,
        Middle,
        End
    };

    #endregion

    #region Public Properties

    public int Difficulty;
    public int CoinsAmount;
    public bool HasFuel;
    public bool HasMagnet;
    public bool RandomYPosition;

    public string GroupName = string.Empty;
    public GroupRole Role = GroupRole.Middle;

    public float OffsetXBefore;
    public float OffsetXAfter;
    public float OffsetYBottom;
    public float OffsetYTop;

    [SerializeField]
    public Bounds Bounds;

    public List<Collider2D> Colliders = new List<Collider2D>();
    public List<Collectable> Collectables = new List<Collectable>();

    #endregion

    #region Unity Methods

    public void Awake()
    {
        RecalculateBounds();
    }

    #endregion

    #region Public Methods

    public void ResetPattern()
    {
        Collectables.ForEach(x => x.ResetCollectable());
    }

    #endregion 

    #region Private Methods

    private void OnValidate()
    {
        RefreshData();
    }

    private void RecalculateBounds()
    {
        // Zero extents mean "no bounds yet", so the first collider's bounds replace the box and
        // later ones are merged in. Collider bounds are in world space; the generator reads only
        // the extents.
        Bounds.extents = Vector3.zero;
        foreach (var collider in Colliders)
        {
            if (Bounds.extents == Vector3.zero)
            {
                Bounds = collider.bounds;
            }
            else
            {
                Bounds.Encapsulate(collider.bounds);
            }
        }

        // Offsets can only grow the box. For example, OffsetXBefore = −2 moves min.x 2 units left,
        // while a positive value falls inside the box and changes nothing.
        Bounds.Encapsulate(new Vector3(Bounds.min.x + OffsetXBefore, Bounds.center.y));
        Bounds.Encapsulate(new Vector3(Bounds.max.x + OffsetXAfter, Bounds.center.y));
        Bounds.Encapsulate(new Vector3(Bounds.center.x, Bounds.min.y + OffsetYBottom));
        Bounds.Encapsulate(new Vector3(Bounds.center.x, Bounds.max.y + OffsetYTop));
        // Depth is flattened to zero so only the x and y size affect 2D placement.
        Bounds.center = new Vector3(Bounds.center.x, Bounds.center.y, 0);
        Bounds.extents = new Vector3(Bounds.extents.x, Bounds.extents.y, 0);
    }

    void Update()
    {
    }

    private void RefreshData()
    {
        GetComponentsInChildren(Colliders);
        GetComponentsInChildren(Collectables);

        HasFuel = Collectables.Exists(x => typeof(FuelCanister) == x.GetType());
        HasMagnet = Collectables.Exists(x => typeof(Magnet) == x.GetType());
        // A Coin counts as 1 and a BigCoin as 10. The types must match exactly, so subclasses are
        // not counted.
        CoinsAmount = Collectables.Count(x => typeof(Coin) == x.GetType());
        CoinsAmount += Collectables.Count(x => typeof(BigCoin) == x.GetType()) * 10;

        RecalculateBounds();
    }

    void OnTransformChildrenChanged()
    {
    }

    #endregion
}
