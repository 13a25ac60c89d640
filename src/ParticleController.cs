/*
 * Keeps a particle effect emitting for _lifeTime seconds, then stops emission and waits until no
 * child ParticleSystem has live particles before destroying or deactivating the object. OnEnable
 * rearms emission and the timer, so a deactivated object can be enabled again and replay.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public	float		_lifeTime;
    public  bool        _isDestroyWhenEnd;

    float               _elapseTime;
    ParticleSystem []   _particles;
    bool                _isChecked;
    
    void    Awake()
    {
        // The true argument includes inactive children, so systems that start switched off are
        // still stopped and checked later.
        _particles      = GetComponentsInChildren< ParticleSystem >( true );
        _elapseTime     = 0.0f;
        _isChecked      = false;
    }

    void    OnEnable()
    {
        _elapseTime     = 0.0f;
        _isChecked      = false;

        for (int i = 0; i < _particles.Length; ++i)
        {
            _particles[ i ].enableEmission   = true;
        }
    }

	void	Update()
    {
        if (_isChecked)
        {
            bool    isFind  = false;

            for (int i = 0; i < _particles.Length; ++i)
            {
                isFind |= (_particles[ i ].particleCount > 0);
            }
            if (isFind == false)
            {
                if (_isDestroyWhenEnd == true)
                {
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _elapseTime     += Time.deltaTime;

            // With _lifeTime 2 at 60 frames per second this is reached after about 120 frames; a
            // _lifeTime of zero or less stops emission on the first Update.
            if (_elapseTime >= _lifeTime)
            {
                for (int i = 0; i < _particles.Length; ++i)
                {
                    _particles[ i ].enableEmission   = false;
                }

                _isChecked  = true;
            }
        }
	}
}
