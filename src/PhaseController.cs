using System;
using System.Collections.Generic;
using UnityEngine;

// Temporarily has entry for all scene objects
[Serializable]
public class PhaseObjectCollection
{
    public Phase phase;
    public List<Behaviour> behaviours;
}

// A phase controller that tracks the current phase and notifies on phase change
public class PhaseController : MonoBehaviour
{
    public static PhaseController m_instance;

    // current phase
    public Phase currentPhase;

    // each phase's behaviours, switched on in that phase and off in the others
    public List<PhaseObjectCollection> phaseObjects = new List<PhaseObjectCollection>();

    /// <summary>
    /// Compared against currentPhase each frame to catch changes written straight to the field,
    /// e.g. from the inspector.
    /// </summary>
    private Phase beforePhase;  // for detecting phase change

    public delegate void OnPhaseSwitched(Phase phase);
    public event OnPhaseSwitched onPhaseSwitched;

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        onPhaseSwitched += enablePhaseObjects;
    }

    void enablePhaseObjects(Phase phase)
    {
        foreach (var collection in phaseObjects)
        {
            foreach (var behaviour in collection.behaviours)
            {
                behaviour.enabled = collection.phase == phase;
            }
        }
    }

    void Start()
    {
        //Initial call to get all the init/undefined object handled
        switchPhase(this.currentPhase);
        // beforePhase starts at the enum default, so switchPhase above returns early when
        // currentPhase is also the default; this direct call then makes sure listeners get the
        // starting phase, once.
        this.beforePhase = this.currentPhase;
        if (onPhaseSwitched != null && this.currentPhase == default(Phase))
        {
            onPhaseSwitched(beforePhase);
        }
    }

    void Update()
    {
        if (this.currentPhase != this.beforePhase)
        {
            // A value written straight to currentPhase leaves beforePhase at the old one, so this
            // call passes the no-change check and notifies listeners.
            switchPhase(currentPhase);
        }
    }

    void LateUpdate()
    {
        // update before phase
        this.beforePhase = this.currentPhase;
    }

    // Change current phase
    public void switchPhase(Phase phase)
    {
        // do nothing if phase doesn't change
        if (this.beforePhase == phase)
        {
            return;
        }

        currentPhase = phase;
        this.beforePhase = phase;

        if (onPhaseSwitched != null)
        {
            onPhaseSwitched(phase);
        }
    }

    /// <summary>
    /// For UI events, which can pass an int but not the enum; no range check on phaseId.
    /// </summary>
    public void switchPhase(int phaseId)
    {
        switchPhase((Phase)phaseId);
    }
}
