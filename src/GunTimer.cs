/*
 * A countdown that latches a signal once it reaches zero. The signal and the running state stay
 * set until Reiniciar, and Iniciar is ignored while a countdown runs.
 */
using UnityEngine;

public class GunTimer : MonoBehaviour
{
    private bool _iniciar;

    private float _tempoPrivate;

    private bool _sinal;

    private void Update()
    {
        if (_iniciar)
        {
            _tempoPrivate -= Time.deltaTime;

            if (_tempoPrivate <= 0)
            {
                _sinal = true;
            }
        }
    }

    public void Iniciar(float tempo)
    {
        if (!_iniciar)
        {
            _tempoPrivate = tempo;
            _iniciar = true;
        }
    }

    public bool Sinalizar()
    {
        return _sinal;
    }

    public void Reiniciar()
    {
        _iniciar = false;
        _sinal = false;
    }
}
