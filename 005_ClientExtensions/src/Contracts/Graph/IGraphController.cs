/*
 * Multiplier control with step increase and decrease, a direct setter, a change event and a
 * read-only Offset.
 */
using System;

namespace ClientExtensions.Contracts.Graph;

public interface IGraphController
{
    int Offset { get; }
    int Multiplier { get; }

    event EventHandler<int> OnMultiplierChanged;

    void IncreaseMutliplier(int step);
    void DecreaseMultiplier(int step);
    void SetMultiplier(int multiplier);
}
