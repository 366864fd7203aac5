/*
 * Shows scenarios in array order, spread evenly over _TimeOnScenarios. Scenario k is due once the
 * timer passes k x T / n; for T = 60 and n = 3, this is at start, after 20 s and after 40 s. The
 * timer uses scaled time, so it stops while the game is paused.
 */
using UnityEngine;

public class ScenariosManager : MonoBehaviour {
    #region Properties

    [SerializeField]
    private Scenario[] _Scenarios;

    [SerializeField] 
    private ScenarioWindow _Window;

    [SerializeField] 
    private float _TimeOnScenarios;

    private float _Timer;
    private int _CurrentScenario;
    private bool _IsActivated;

    #endregion

    #region Public

    public void Activate () {
        _Timer = 0;
        _CurrentScenario = 0;
        _IsActivated = true;

        // The first scenario opens straight away, which requires at least one scenario in the
        // array.
        ActivateScenario (_Scenarios[_CurrentScenario]);
    }

    #endregion

    #region Life Cycle

    private void Update () {
        if (!_IsActivated) {
            return;
        }

        _Timer += Time.deltaTime;

        if (_CurrentScenario < _Scenarios.Length && _TimeOnScenarios / _Scenarios.Length * _CurrentScenario < _Timer) {
            var scenario = _Scenarios[_CurrentScenario];

            if (!scenario.IsActivated) {
                ActivateScenario(scenario);
            }
        }
    }

    #endregion

    #region Protected

    private void ActivateScenario (Scenario scenario) {
        // Each scenario pauses the game while its window is shown.
        MainController.IsGamePaused = true;
        scenario.IsActivated = true;
        _Window.ShowScenario (scenario);
        // Advancing the index here is what lets Update schedule the next scenario.
        _CurrentScenario++;
    }

    #endregion
}
