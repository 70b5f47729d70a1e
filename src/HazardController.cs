using UnityEngine;


    /// <summary>
    /// Control the behaviour of a Hazard (Fixed projectile)
    /// </summary>
    public class HazardController : MonoBehaviour 
    {   
       protected virtual void Awake()
        {
            //Listen for an Hazard weapon contact
            GetComponentInChildren<HazardWeaponCollision>().OnHazardColliderTriggered.AddListener( OnHazardWeaponCollisionTriggered );
        }

		/// <summary>
		/// Damages characters on the damage layer; on the projectile layer it tries arrow handling,
		/// then turret projectile destruction.
		/// </summary>
		private void OnHazardWeaponCollisionTriggered( GameObject damagedObjectHitBox )
        {
            //Check if the collided object is a character
            if( damagedObjectHitBox.layer == LayerMask.NameToLayer( "CharacterBodyForDamage" ) )
            {         
				CharacterTakeDamage characterIntegrityController = damagedObjectHitBox.GetComponent<CharacterTakeDamage>();
				if( characterIntegrityController != null )
				{
            	    characterIntegrityController.OnEnemyDamageCharacter( gameObject );
          	    }
            }
            else if(  damagedObjectHitBox.layer == LayerMask.NameToLayer( "EnemyProjectile" )  )
            {
                //Check if the projectile collision is a Destroy Action or a Reverse Action
                ArrowWeaponController projectileWeapon = damagedObjectHitBox.GetComponentInParent<ArrowWeaponController>();
                if( projectileWeapon != null )
                {
                    // The arrow decides for itself whether the hazard destroys or reverses it.
                    projectileWeapon.OnContactWithHazard( gameObject );
                }
                else
                {
                    //Check if it's an element than must be destroyed
                    ArrowWeaponController destroyableProjectile = damagedObjectHitBox.GetComponentInParent<ArrowWeaponController>();
                    if( destroyableProjectile != null )
                    {
                        destroyableProjectile.DestroyArrow();
                    }
                    else
                    {
                        //Check if it's projectile from an enemy turret.
                        ProjectileWeaponController enemyProjectile = damagedObjectHitBox.GetComponentInParent<ProjectileWeaponController>();
                        if( enemyProjectile != null )
                        {
                            enemyProjectile.DestroyProjectile();
                        }
                    }
                }
            }
        }
    }
