using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the waves of enemies: a wave ends when none of its enemies lives, then the next begins. A
/// story keeps the wave reached and is won after its last wave.
/// </summary>
public class GeneratorEnemy : MonoBehaviour
{
    public static GeneratorEnemy Instance;
    public static event Action onEndWave;

    [SerializeField]
    private GameObject enemyPrefab;
    [SerializeField]
    private Transform[] spawnPoints;
    [SerializeField]
    private float spawnDelay;
    [SerializeField]
    private int historyWaves;
    private int wave;
    private int spawning;
    private List<Enemy> enemies = new List<Enemy>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (GameController.currentGameMode == GameController.GameModes.History)
        {
            this.wave = PlayerPrefsHelper.GetInt(GameController.LAST_WAVE, 0);
        }
        StartCoroutine(CreateEnemy(spawnPoints));
    }

    private void Update()
    {
        if (this.spawning > 0 || this.enemies.Count > 0)
        {
            return;
        }

        if (onEndWave != null)
        {
            onEndWave();
        }
        this.wave++;

        if (GameController.currentGameMode == GameController.GameModes.History && this.wave >= historyWaves)
        {
            GameController.IsWin = true;
            UIController.SetCurPanelState(UIController.TypePanels.EndGame);
            this.enabled = false;
        }
        else
        {
            StartCoroutine(CreateEnemy(spawnPoints));
        }
    }

    public IEnumerator CreateEnemy(Transform[] points)
    {
        this.spawning++;
        for (int i = 0; i < points.Length; i++)
        {
            GameObject enemy = Instantiate(enemyPrefab, points[i].position, points[i].rotation);
            this.enemies.Add(enemy.GetComponent<Enemy>());
            yield return new WaitForSeconds(spawnDelay);
        }
        this.spawning--;
    }

    public void RemoveEnemy(Enemy enemy)
    {
        this.enemies.Remove(enemy);
    }

    /// <summary>
    /// Like Player.OnDestroy, keeps the story's wave only when the run is left alive and not restarted.
    /// </summary>
    private void OnDestroy()
    {
        if (GameController.currentGameMode == GameController.GameModes.History && !Player.RestartGame && UIController.GetCurrentState() != UIController.TypePanels.EndGame)
        {
            PlayerPrefsHelper.SetInt(GameController.LAST_WAVE, this.wave);
        }
    }
}
