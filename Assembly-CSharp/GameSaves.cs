using System;
using System.Linq;

/// <summary>
/// Менеджер игровых сохранений
/// </summary>
public static class GameSaves
{
    [Serializable]
    public class GameInfo
    {
        //сохранение очков за уровень
        public int[] _saves = new int[LevelSettings.LevelCount];

        //включена ли музыка
        private bool _isMusicOn = true;

        public int GetLevelScore(int levelIndex)
        {
            return _saves[levelIndex];
        }

        public void SetLevelScore(int levelIndex, int newScore)
        {
            _saves[levelIndex] = newScore;
        }

        public bool IsMusicOn
        {
            get { return _isMusicOn; }
            set
            {
                if (value != _isMusicOn)
                {
                    _isMusicOn = value;
                    //сообщаем кто нужно об изменении состояния музыки
                    EventLocator.Inst.Perform("EVENT_MUSIC_ON_OFF", _isMusicOn);
                }
            }
        }

        /// <summary>
        /// Проверка на заблокированность уровня
        /// </summary>
        public bool IsLevelLocked(int levelIndex)
        {
            if (levelIndex < 0 || levelIndex >= _saves.Length)
                return true;
            
            if (levelIndex == 0)   return false;

            // A level opens once the one before it has a score above zero; level 0 is always open.
            if (levelIndex > 0 && GetLevelScore(levelIndex - 1) > 0) //проверка на прохождение предыдущего уровня
                return false;

            return true;
        }

        /// <summary>
        /// Итоговый счет игры
        /// </summary>
        public int TotalScore()
        {
            return _saves.ToList().Sum();
        }

        /// <summary>
        /// Сохранить информацию в файл
        /// </summary>
        public void Save()
        {
            BinarySaver.Save(this, UserSettingsPath.GetPathToUserDataDat());
        }

        /// <summary>
        /// Очистить все сохранения до начала игры
        /// </summary>
        public void ClearSaves()
        {
            _saves.FillWithValue(0);
            Save();
        }
    }

    private static GameInfo _gameInfo;

    /// <summary>
    /// Получение информации об сохраненных файлах (исключает null-ссылки)
    /// </summary>
    public static GameInfo Inst
    {
        get
        {
            // Loads from disk only on first access; when load gives null, fresh defaults are used
            // and nothing is saved until Save is called.
            return _gameInfo ?? (_gameInfo = Load() ?? new GameInfo());
        }
    }

    //загрузка данных
    private static GameInfo Load()
    {
        return BinarySaver.Load<GameInfo>(UserSettingsPath.GetPathToUserDataDat());
    }
}
