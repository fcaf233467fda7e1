using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Offers the mutate screen when an owned move has a mutated form the hero does not own yet.
/// </summary>
public class MutateManager : SingletonBehaviour<MutateManager>
{
    public bool isMutation;

    [SerializeField]
    private GameObject _mutateScreen;

    public bool CanMutate()
    {
        List<CharacterMovementState> moves = SingletonBehaviour<UpgradeManager>.Instance.movesList;
        isMutation = moves.Any(m => m.mutatedState != null && !moves.Contains(m.mutatedState));
        return isMutation;
    }

    public void SetMutateScreen()
    {
        _mutateScreen.SetActive(isMutation);
    }
}
