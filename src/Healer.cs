/*
 * A health pickup that bobs and swings around the pose it had at Start. A tank touching it heals
 * only if its GetMove returns true, but it always hears the pickup sound and always takes the
 * pickup. The pickup then hides itself and reappears after _rebornTime seconds through a pending
 * Invoke.
 */
using UnityEngine;

/// <summary>
/// Бонус на восстановление жизни
/// </summary>
public class Healer : MonoBehaviour
{
    /// <summary>
    /// Исходная позиция
    /// </summary>
    private Vector3 _startPosition;
    
    /// <summary>
    /// Исходный поворот
    /// </summary>
    private Quaternion _startRotation;

    /// <summary>
    /// Трансформ собственный
    /// </summary>
    private Transform _selfTrans;

    /// <summary>
    /// Время возрождения бонуса
    /// </summary>
    [SerializeField]
    private float _rebornTime = 5;

    /// <summary>
    /// Provides the clip the tank plays when it takes the pickup, so the object needs an
    /// AudioSource.
    /// </summary>
    private AudioSource _audioSource;

    /// <summary>
    /// Количество возобновляемого здоровья
    /// </summary>
    [SerializeField]
    private byte _addingHealth = 20;

    /// <summary>
    /// Амплитуда высоты
    /// </summary>
    [SerializeField]
    private float _heightAmplitude = 0.2f;

    /// <summary>
    /// Скорость перемещения по высоте
    /// </summary>
    [SerializeField]
    private float _heightSpeed = 3;

    /// <summary>
    /// Амплитуда вращения
    /// </summary>
    [SerializeField]
    private float _rotationAmplitude = 180;
    
    /// <summary>
    /// Скорость вращения
    /// </summary>
    [SerializeField]
    private float _rotationSpeed = 0.5f;

    /// <summary>
    /// Запоминаем позицию и вращение
    /// </summary>
    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _selfTrans = transform;
        // The stored pose is the fixed centre of the motion in Update, so the pickup never drifts.
        _startPosition = _selfTrans.position;
        _startRotation = _selfTrans.rotation;
    }

    /// <summary>
    /// На обновление двигеаться
    /// </summary>
    private void Update()
    {
        // With the defaults the pickup rises and falls ±0.2 units with a period of 2π/3 ≈ 2.1 s.
        _selfTrans.position = _startPosition + Vector3.up * Mathf.Sin(Time.time * _heightSpeed) * _heightAmplitude;
        // The yaw swings ±180° around the start rotation, with a period of 2π/0.5 ≈ 12.6 s.
        _selfTrans.rotation = _startRotation * Quaternion.Euler(Vector3.up * Mathf.Sin(Time.time * _rotationSpeed) * _rotationAmplitude);
    }

    /// <summary>
    /// На вход танка
    /// </summary>
    /// <param name="collider">тригер танка</param>
    private void OnTriggerEnter(Collider collider)
    {
        var tankMainScript = collider.GetComponentInParent<TankMain_Scr>();
        if (tankMainScript == null) return;
        // A negative damage amount is used as healing; _addingHealth is a byte, so with the
        // default 20 the tank receives -20.
        if (tankMainScript.GetMove())
            tankMainScript.Damage(-_addingHealth);
        tankMainScript.PlayAudio(_audioSource.clip);
        Getting();
    }

    /// <summary>
    /// Собрали
    /// </summary>
    private void Getting()
    {
        // Invoke is scheduled before the object is deactivated; a pending Invoke still fires while
        // the object is inactive, which is what brings the pickup back.
        Invoke("Active", _rebornTime);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Обратно в бой
    /// </summary>
    private void Active()
    {
        gameObject.SetActive(true);
    }
}
