/*
 * Chooses which level prefab to spawn in the active scene and keeps progress per scene in
 * PlayerPrefs, under keys built from the scene name. Awake registers the controller as a scene
 * variable, reads the saved index and number, and hides its own children. Start then instantiates
 * the saved entry of levels. LevelComplete advances and saves the progress, and LoadNextLevel
 * reloads the scene so that the next Awake reads it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.VisualScripting;

namespace JALVAVEL
{
    [IncludeInSettings(true)]
    public class LevelController : MonoBehaviour
    {
        public Transform[] levels;
        public LevelOrder order;
        /// <summary>
        /// levelIndex is a position in levels. levelNumber counts levels played, starting at 1, and
        /// can exceed levels.Length in the random orders.
        /// </summary>
        public int levelIndex { get; private set; }
        public int levelNumber { get; private set; } = 1;

        public enum LevelOrder
        {
            Sequential, Random, SequentialThenRandom
        }

        private void Awake()
        {
            Variables.ActiveScene.Set("levelController", this);
            levelIndex = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_level", levelIndex);
            // With no saved number, the fallback is the loaded index plus one, so a saved index of
            // 2 gives level number 3.
            levelNumber = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_level_num", levelIndex + 1);

            foreach (Transform level in transform)
            {
                level.gameObject.SetActive(false);
            }
        }

        void Start()
        {
            if (levels.Length < 1)
            {
                Debug.LogError("There are no levels in the list to load from.", this);
                return;
            }
            if (levelIndex >= levels.Length)
            {
                Debug.LogError("level index is out of ragne, a random level is selected.", this);
                // Random.Range with ints excludes the upper bound, so a saved index of 5 with 3
                // levels becomes 0, 1 or 2.
                levelIndex = Random.Range(0, levels.Length);
            }
            Instantiate(levels[levelIndex]).gameObject.SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public bool LevelComplete()
        {
            int lastIndex = levelIndex;
            levelIndex++;
            levelNumber++;
            // With three levels in SequentialThenRandom, finishing the third raises levelNumber to
            // 4, and random picks start from there.
            if (order == LevelOrder.Random || (order == LevelOrder.SequentialThenRandom && levelNumber > levels.Length))
            {
                while (true)
                {
                    levelIndex = Random.Range(0, levels.Length);
                    // Retries until the pick differs from the last level. A single level is
                    // accepted as a repeat so the loop can end.
                    if (levelIndex != lastIndex)
                        break;
                    else if (levels.Length <= 1)
                        break;
                }
            }
            else if (levelNumber > levels.Length)
            {
                // Sequential order ran past the last level, so both increments are undone and
                // nothing is saved. The false result tells the caller the sequence is finished.
                levelIndex--;
                levelNumber--;
                return false;
            }
            // Only saves the progress. The new level appears after LoadNextLevel reloads the
            // scene.
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_level", levelIndex);
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_level_num", levelNumber);
            return true;
        }

        public void LoadNextLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void RestartGame()
        {
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_level", 0);
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_level_num", 1);
            LoadNextLevel();
        }
    }
}
