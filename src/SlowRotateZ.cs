using UnityEngine;

public class SlowRotateZ : MonoBehaviour
{
    [Header("Rotation Settings")]
    [Tooltip("Скорость вращения в градусах за секунду")]
    public float rotationSpeed = 10f; // Скорость вращения объекта
    [Tooltip("Направление вращения (true = по часовой, false = против)")]
    public bool clockwise = true; // Направление вращения (по часовой стрелке или против)

    /// <summary>
    /// Frame-rate independent: for example, 10 degrees per second at 60 fps turns about 0.167
    /// degrees per frame. A negative speed reverses the direction that clockwise selects.
    /// </summary>
    void Update()
    {
        // Рассчитываем угол поворота за текущий кадр с учетом скорости и времени
        float rotationAmount = rotationSpeed * Time.deltaTime;

        // Положительный угол по Z вращает против часовой стрелки на экране,
        // поэтому меняем знак угла, если нужно вращение по часовой стрелке
        if (clockwise)
        {
            rotationAmount = -rotationAmount;
        }

        // Вращаем объект вокруг локальной оси Z
        transform.Rotate(0f, 0f, rotationAmount);
    }
}
