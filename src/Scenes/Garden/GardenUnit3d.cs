/*
 * Drives one garden character on a NavMesh as a per-frame state machine and mirrors its pose onto
 * a paired 2D chip. Execute switches on _aiState and always ends by passing the transform and
 * _direction to GardenUnit2d.UpdatePosture. The usual cycle is Waiting, then PrepareForWalking,
 * which either reserves a place spot from GardenManager or picks a random point. StartWalking runs
 * on the next frame, Walking continues until CheckArrivedPoint calls EndWalking, and the spot's
 * building action selects an activity tween whose completion returns to PrepareForWalking. While a
 * tween, jail or transport moves the transform, the NavMeshAgent is disabled, and every reserved
 * spot id goes back through ReleasePlaceSpot.
 */
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Linq;
using System;
using Jalriren;
using Random = UnityEngine.Random;

namespace Scenes.Garden
{
    public class GardenUnit3d : GardenObject3d
    {
        /// <summary>
        /// Sitting, Sleeping, Dancing1, Dancing2 and Bathing do nothing per frame in Execute; their
        /// length is carried by the tween chains built in the Play*Tween methods, which read
        /// _currentRestSec as their hold delay.
        /// </summary>
        public enum AIState
        {
            Waiting,
            StayEvading,
            PrepareWalking,
            Walking,
            Attacking,
            Sitting,
            Sleeping,
            Dancing1,
            Dancing2,
            Bathing,
            InJail,
            Banzaing,
            Surprising,
            Transporting,
            TransportEnding
        }

        /// <summary>
        /// Passed each frame to UpdatePosture; NONE is only the starting value, since StartWaiting
        /// picks RIGHT or LEFT.
        /// </summary>
        public enum Direction
        {
            NONE,
            RIGHT,
            LEFT
        }
 
        GardenManager _manager;
        NavMeshAgent _agent;
        GardenUnit2d _gu2d;
        AIState _aiState;

        public GardenUnit2d gu2d
        {
            get { return _gu2d; }
        }

        /// <summary>
        /// Place spot id returned by GardenManager.ReservePlaceSpot; -1 means the unit is wandering
        /// with no reservation.
        /// </summary>
        int _spotId = -1;
        /// <summary>
        /// Countdown in seconds for timed states, decremented in Execute; the activity tweens also
        /// use it as their hold time.
        /// </summary>
        float _currentRestSec;

        Direction _direction = Direction.NONE;
        /// <summary>
        /// Last agent velocity applied to the rotation; the sign of its x picks LEFT or RIGHT while
        /// walking.
        /// </summary>
        Vector3 _walkingVelocity;


        /// <summary>
        /// Spot handed out with the reservation, or null when wandering; its building's action
        /// decides the activity in EndWalking.
        /// </summary>
        GardenPlaceSpot _placeSpot3D;
        /// <summary>
        /// Seconds left before a watched unit that is more than 3 units away is dropped and a new
        /// one searched for.
        /// </summary>
        float _interestTime;
        /// <summary>
        /// Time spent within 2 units of the watched unit; over 2 seconds it triggers StartBanzaing.
        /// </summary>
        float _stayLookTime;

        Vector3 _spotPosition;
        Quaternion _spotRotation;

        /// <summary>
        /// Facing handed back by ReservePlaceSpot; StartAttacking applies it.
        /// </summary>
        Direction _reservedSpotDerection = Direction.NONE;

        GardenUnit3d _lookGU3d;
        /// <summary>
        /// The one running activity chain; DisposeTween destroys it before another is built.
        /// </summary>
        GoTweenChain _tween;
        GardenBuilding3d _cageGb3d ;

        public GardenBuilding3d cageGb3d
        {
            get { return _cageGb3d; }
        }

        /// <summary>
        /// Offset from the cage captured at StartInJail so the unit keeps its place inside a moving
        /// cage.
        /// </summary>
        Vector3 _difPosFromCage = Vector3.zero;

        /// <summary>
        /// A sec of zero or less, including the default -1, leaves the previous countdown
        /// untouched, so StayEvading keeps the time left over from Waiting.
        /// </summary>
        void SetAIState(AIState aiState, float sec = -1f)
        {
            _aiState = aiState;

            if (sec > 0)
            {
                _currentRestSec = sec;
            }
        }


        public void Initialize(GardenManager manager, GardenUnit2d gu2d, Vector3 localPosition)
        {
            _manager = manager;
            _gu2d = gu2d;

            _agent = GetComponent<NavMeshAgent>();
            // Rotation is written by hand in UpdateRotation, LookAtCC3d and the tweens, so the
            // agent must not turn the transform itself.
            _agent.updateRotation = false;

            Initialize("Unit", localPosition, Quaternion.identity);
            StartWaiting();
        }

        public override void Execute()
        {
            switch (_aiState)
            {
                case AIState.Waiting:
                    // A changed target restarts the 2 second look timer.
                    if (SearchLookAtTarget())
                    {
                        _stayLookTime = 0;
                    }

                    if (_lookGU3d != null)
                    {
                        LookAtCC3d();
                        var distanceSqr = DistanceSqr();
                        // Distances are squared and horizontal: under 0.25 (0.5 units) the unit
                        // steps away; under 4 (2 units) it starts counting toward a banzai.
                        if (distanceSqr < 0.5f * 0.5f)
                        {
                            StartWaitEvading();
                            break;
                        }
                        else if (distanceSqr < 2 * 2)
                        {
                            _stayLookTime += Time.deltaTime;
                            if (_stayLookTime > 2f)
                            {
                                StartBanzaing();
                                break;
                            }
                        }
                    }

                    // The wait countdown keeps running while a unit is being watched, so watching
                    // does not delay the next walk.
                    _currentRestSec -= Time.deltaTime;
                    if (_currentRestSec <= 0f)
                    {
                        PrepareForWalking();
                    }

                    break;

                case AIState.Walking:

                    UpdateRotation();

                    CheckArrivedPoint(0.1f);
                    // Runs after CheckArrivedPoint, so it also overwrites any _direction that
                    // EndWalking just set in the same frame.
                    _direction = (_walkingVelocity.x < 0) ? Direction.LEFT : Direction.RIGHT;
                    
                    break;

                case AIState.Attacking:

                    _currentRestSec -= Time.deltaTime;
                    if (_currentRestSec <= 0f)
                    {
                        PrepareForWalking();
                    }

                    break;

                case AIState.Sitting:

                    break;

                case AIState.Sleeping:

                    break;

                case AIState.Dancing1:

                    break;

                case AIState.Dancing2:

                    break;

                case AIState.InJail:

                    // EndInJail clears the cage, and the next frame sends the unit back to
                    // Waiting.
                    if (_cageGb3d != null)
                    {
                        transform.position = _cageGb3d.transform.position + _difPosFromCage;
                    }
                    else
                    {
                        StartWaiting();
                    }

                    break;
                
                case AIState.StayEvading:
                    SearchLookAtTarget();
                    LookAtCC3d();
                    // The tight 0.01 threshold is used while moving to the mirrored point that
                    // StartWaitEvading chose.
                    CheckArrivedPoint(0.01f);

                    _currentRestSec -= Time.deltaTime;
                    if (_currentRestSec <= 0f)
                    {
                        PrepareForWalking();
                    }
                    else
                    {
                        var distanceSqr = DistanceSqr();
                        if (distanceSqr < 0.5f * 0.5f)
                        {
                            // Within 0.5 units this picks a new mirrored point each frame, so the
                            // unit keeps backing away while the other one stays close.
                            StartWaitEvading();
                        }
                        if (distanceSqr < 2 * 2)
                        {
                            _stayLookTime += Time.deltaTime;
                            if (_stayLookTime > 2f)
                            {
                                StartBanzaing();
                            }
                        }
                    }
                    break;
                case AIState.Banzaing:
                    LookAtCC3d();

                    // A watched unit farther than 3 units ends the banzai early; DistanceSqr
                    // returns 10000 when there is no target, which also ends it.
                    if (DistanceSqr() > 3 * 3)
                    {
                        EnableUpdatePosition(true);
                        PrepareForWalking();
                    }
                    else
                    {
                        _currentRestSec -= Time.deltaTime;
                        if (_currentRestSec <= 0f)
                        {
                            PrepareForWalking();
                        }
                    }
                    break;
                case AIState.Surprising:
                    _currentRestSec -= Time.deltaTime;
                    if (_currentRestSec <= 0f)
                    {
                        PrepareForWalking();
                    }
                    break;
                case AIState.Transporting:
                    // The agent is disabled in this state, so the 2D chip supplies the movement.
                    _gu2d.UpdateMoving();
                    break;
            }
            // Applied in every state, including after any state change made earlier in this frame.
            _gu2d.UpdatePosture(gameObject.transform, _direction);
        }

        public override Vector3 GetEdgeLocalPos()
        {
            return transform.localPosition;
        }


        void UpdateRotation()
        {
            // A squared speed under 0.0001 (below 0.01 units per second) is ignored, which also
            // keeps LookRotation from ever getting a zero vector.
            if (Vector3.SqrMagnitude(_agent.velocity) < 0.0001f)
            {
                return;
            }

            if (_walkingVelocity != _agent.velocity)
            {
                _walkingVelocity = _agent.velocity;
                transform.rotation = Quaternion.LookRotation(_agent.velocity);
            }
        }


        void StartWaiting()
        {
            // Clears the target and spot links, stops the agent path and waits 1 to 2 seconds
            // facing a random side.
            _gu2d.GotoAndPlay("wait_normal_1", true);
            _lookGU3d = null;
            _placeSpot3D = null;
            _stayLookTime = 0;
            EnableUpdatePosition(false);
            SetAIState(AIState.Waiting, Random.Range(1f, 2f));
            _direction = (Random.Range(0, 2) == 0) ? Direction.RIGHT : Direction.LEFT;
        }

        void StartWaitEvading()
        {
            _gu2d.GotoAndPlay("walk", true);
            EnableUpdatePosition(true);
            // Mirrors the other unit through this one, 2*self - other: self (1,0,0) and other
            // (1.3,0,0) give (0.7,0,0).
            var targetPos = transform.position - _lookGU3d.transform.position + transform.position;
            _agent.SetDestination(targetPos);
            SetAIState(AIState.StayEvading);
        }

        void PrepareForWalking()
        {
            _agent.enabled = true;
            // The previous spot is released first; a unit can hold at most one reservation at a
            // time.
            _manager.ReleasePlaceSpot(_spotId);
            EnableUpdatePosition(true);

            // There is a 1 in 3 chance of trying for a spot; the manager gets the old id and may
            // still return -1.
            if (Random.Range(0, 3) == 0)
            {
                _spotId = _manager.ReservePlaceSpot(_spotId, _gu2d, out _spotPosition, out _spotRotation, out _placeSpot3D
                    , out _reservedSpotDerection);
            }
            else
            {
                _spotId = -1;
            }

            if (_spotId == -1)
            {
                // Wanders to a random point within 8 units on the xz plane; y is 1000, the same
                // value as GardenUtils.Garden3DWorldY.
                var pos = new Vector2(transform.position.x, transform.position.z) + UnityEngine.Random.insideUnitCircle * 8f;
                var dest = new Vector3(pos.x, 1000, pos.y);
                _agent.SetDestination(dest);
            }

            SetAIState(AIState.PrepareWalking);
            // StartWalking runs next frame and reads _agent.destination; until then the state
            // stays PrepareWalking, which Execute ignores.
            Utils.NextFrameCall(StartWalking);
        }

        void StartWalking()
        {
            if (_spotId == -1)
            {
                var dest = _agent.destination;
                dest.y = transform.position.y;
                // A random target less than 1 unit away horizontally is not worth walking to, so
                // the unit waits again.
                if (Vector3.SqrMagnitude(transform.position - dest) < 1)
                {
                    StartWaiting();
                    return;
                }
                _gu2d.GotoAndPlay("walk", true);
                SetAIState(AIState.Walking);
				return;
            }
            _gu2d.GotoAndPlay("walk", true);
            // With a reservation, the destination is only set here, one frame after the
            // reservation.
            _agent.SetDestination(_spotPosition);
            SetAIState(AIState.Walking);
        }

        void EndWalking(bool errorAgent)
        {
            UpdateRotation();

            if (_spotId != -1)
            {
                // On arrival at a spot the unit takes the rotation given with the reservation.
                transform.rotation = _spotRotation;
            }
            if (errorAgent)
            {
                StartWaiting();
                _manager.ReleasePlaceSpot(_spotId);
                return;
            }

            // MUSIC shares the DANCE_1 animation and KEYBOARD shares DANCE_2; an action not
            // matched here leads back to Waiting.
            if (_placeSpot3D == null || _placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.NONE)
            {
                StartWaiting();
            }
            else if (_placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.SIT)
            {
                StartSitting();
            }
            else if (_placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.SLEEP)
            {
                PlaySleeping();
            }
            else if (_placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.DANCE_1
                || _placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.MUSIC)
            {
                PlayDancing1();
            }
            else if (_placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.DANCE_2
                || _placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.KEYBOARD)
            {
                PlayDancing2();
            }
            else if (_placeSpot3D.gb3d.gardenObjectVO.action == GardenObjectVO.ACTION.BATH)
            {
                PlayBathing();
            }
            else
            {
                StartWaiting();
            }
        }

        void StartAttacking()
        {
            _gu2d.GotoAndPlay("attack", true);
            _direction = _reservedSpotDerection;
            // Stays for 10 to 20 seconds, after which the Attacking case calls PrepareForWalking.
            SetAIState(AIState.Attacking, Random.Range(10f, 20f));
        }

        void StartSitting()
        {
            // Each spot activity lasts a random 15 to 30 seconds, which the tween uses as its hold
            // delay.
            SetAIState(AIState.Sitting, Random.Range(15f, 30f));
            PlaySittingTween();
        }

        void PlaySleeping()
        {
            SetAIState(AIState.Sleeping, Random.Range(15f, 30f));
            PlaySleepingTween();
        }

        void PlayBathing()
        {
            SetAIState(AIState.Bathing, Random.Range(15f, 30f));
            PlayBathingTween();
        }

        void PlayDancing1()
        {
            SetAIState(AIState.Dancing1, Random.Range(15f, 30f));
            PlayDancing1Tween();
        }

        void PlayDancing2()
        {
            SetAIState(AIState.Dancing2, Random.Range(15f, 30f));
            PlayDancing2Tween();
        }

        void StartBanzaing()
        {
            // The facing vectors are unit length, so a dot below 0.5 means they differ by more
            // than 60 degrees; only then does "win" play, otherwise the current animation
            // continues.
            if (Vector3.Dot(transform.forward, _lookGU3d.transform.forward) < 0.5f)
            {
                _gu2d.GotoAndPlay("win", true);
            }
            EnableUpdatePosition(false);
            SetAIState(AIState.Banzaing, Random.Range(5f, 10f));
        }

        public void StartSurprising()
        {
            // Ignored while the agent is disabled, which covers activity tweens, transport and
            // jail.
            if (!_agent.enabled)
            {
                return;
            }

            var angles = transform.localRotation.eulerAngles;
            angles.y += 90f;
            transform.localRotation = Quaternion.Euler(angles);

            _gu2d.GotoAndPlay("wait_normal_1", true);
            EnableUpdatePosition(false);
            SetAIState(AIState.Surprising, 3.5f);
        }

        public void StartTransporting()
        {
            // DisposeTween re-enables the agent, so it is disabled again afterwards.
            DisposeTween();
            _gu2d.GotoAndPlay("move", true);
            _gu2d.StartMoving();

            _agent.enabled = false;
            SetAIState(AIState.Transporting);
        }

        public void EndTransporting()
        {
            StartWaiting();
            _gu2d.EndMoving();
            _agent.enabled = true;
        }

        void CheckArrivedPoint(float distance)
        {
            // The destination cannot be judged until the path is computed.
            if (_agent.pathPending)
            {
                return;
            }

            if (_agent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                EndWalking(true);
            }

            var currentPos = transform.position;
            // Only horizontal distance counts; currentPos takes the destination's height.
            var targetPos = _agent.destination;
            currentPos.y = targetPos.y;

            if (_placeSpot3D == null)
            {
                if (Vector3.SqrMagnitude(currentPos - targetPos) < distance * distance)
                {
                    EndWalking(false);
                }
            }
            else
            {
                var spotPos = _placeSpot3D.transform.position;
                spotPos.y = targetPos.y;

                // The NavMesh moves a destination it cannot reach onto the nearest valid point; a
                // shift of more than 0.1 units from the spot means the spot is unreachable, so the
                // trip ends as an error.
                if (Vector3.SqrMagnitude(targetPos - spotPos) > 0.01f)
                {
                    Debug.Log("ReservedTargetPoint is In Collider");
                    EndWalking(true);
                    return;
                }


                if (Vector3.SqrMagnitude(currentPos - targetPos) < distance * distance)
                {
                    EndWalking(false);
                }
            }
        }
        void PlaySittingTween()
        {
            // DisposeTween re-enables the agent, so the agent is disabled after it to keep the
            // tweens in control of the transform.
            DisposeTween();
            _agent.enabled = false;
            _tween = new GoTweenChain();

            GoTween tween1 = null;
            // The chain steps 1.5 units out over 2 seconds (left when the building is inversed,
            // otherwise forward), holds, pauses 1.5 seconds, then eases back to the spot over 2
            // seconds and resumes walking.
            if(_placeSpot3D.gb3d.gardenObjectVO.inversed)
            {
                tween1 = transform.localPositionTo(2f, Vector3.left * 1.5f, true);
                tween1.setOnBeginHandler(t =>
                {
                    _direction = Direction.LEFT;
                });
                tween1.setOnCompleteHandler(t =>
                {
                    _direction = Direction.RIGHT;
                    _gu2d.GotoAndPlay("sit", false, false);
                });
            }
            else
            {
                tween1 = transform.localPositionTo(2f, Vector3.forward * 1.5f, true);

                tween1.setOnBeginHandler(t =>
                {
                    _direction = Direction.RIGHT;
                });
                tween1.setOnCompleteHandler(t =>
                {
                    _direction = Direction.LEFT;
                    _gu2d.GotoAndPlay("sit", false, false);
                });
            }
            
            var sittingTween = new GoTweenChain();
            sittingTween.append(tween1);
            sittingTween.appendDelay(_currentRestSec + 4f); //+4.0秒は　hideから到着スポット移動中の4秒を含む
            sittingTween.setOnCompleteHandler(t =>
            {
                _gu2d.GotoAndPlay("sit", false, true);
            });

            // Absolute move back to the spot; CircOut slows down toward the end.
            var tween2 = transform.positionTo(2f, _placeSpot3D.transform.position, GoEaseType.CircOut);
            tween2.setOnBeginHandler(t =>
            {
                _gu2d.GotoAndPlay("walk", true, false);
            });

            _tween.append(sittingTween);
            _tween.appendDelay(1.5f);
            _tween.append(tween2);
            _tween.setOnCompleteHandler(t =>
            {
                _agent.enabled = true;
                DisposeTween();
                PrepareForWalking();
            });

            _tween.play();
        }

        /// <summary>
        /// The chain waits 0.25 s, walks to the building centre over 2 s, leans the chip 60 degrees
        /// in 0.25 s, holds, straightens and walks back to the spot.
        /// </summary>
        void PlaySleepingTween()
        {
            DisposeTween();
            _agent.enabled = false;
            _tween = new GoTweenChain();

            _gu2d.GotoAndPlay("walk", true);
            var centerPos = _placeSpot3D.gb3d.centerPos;

            var mv = PosTo(2, centerPos,
                () => { _direction = !_placeSpot3D.gb3d.gardenObjectVO.inversed ? Direction.LEFT : Direction.RIGHT; },
                   () => { _direction = !_placeSpot3D.gb3d.gardenObjectVO.inversed ? Direction.RIGHT : Direction.LEFT; });

            GoTween roto = _gu2d.chipParent.localRotationTo(0.25f
            , _placeSpot3D.gb3d.gardenObjectVO.inversed ? Vector3.forward * 60f : Vector3.back * 60f, GoEaseType.Linear);
            roto.setOnBeginHandler(t =>
            {
                // Pivot and anchors move to the centre so the 60 degree lean turns about the
                // middle of the sprite; StartWalkBackFromSleep later returns them to bottom centre.
                _gu2d.chipParent.pivot = _gu2d.chipParent.anchorMin = _gu2d.chipParent.anchorMax = Vector2.one * 0.5f;
                _gu2d.GotoAndPlay("sleep", false);
            });

            GoTween roto2 = _gu2d.chipParent.localRotationTo(0.25f, Vector3.zero, GoEaseType.Linear);
            roto2.setOnBeginHandler(t =>
            {
                _gu2d.GotoAndPlay("sleep", false, true);
            });

            var tween1 = PosTo(2, _placeSpot3D.transform.position, null, null);
            tween1.setOnBeginHandler(StartWalkBackFromSleep);

            //△2000 で移動位置に到着するので0.25F余裕を取る
            _tween.appendDelay(0.25f);
            _tween.append(mv);
            _tween.append(roto);
            _tween.appendDelay(_currentRestSec + 4.0f); //+4.0秒は　合体からsleep位置への移動の4秒を含む
            _tween.append(roto2);
            _tween.append(tween1); //sleep位置からスポットに移動
            _tween.setOnCompleteHandler(t =>
            {
                _agent.enabled = true;
                DisposeTween();
                PrepareForWalking();
            });

            _tween.play();
        }

        void PlayBathingTween()
        {
            // The unit is placed straight at a spot offset half a cell from the building centre,
            // toward the side given by inversed, then holds and walks back over 2 seconds.
            DisposeTween();
            _agent.enabled = false;
            _tween = new GoTweenChain();

            _gu2d.GotoAndPlay("bath", false);
            _direction = _placeSpot3D.gb3d.gardenObjectVO.inversed ? _direction = Direction.RIGHT : _direction = Direction.LEFT;

            var pos = _placeSpot3D.gb3d.gardenObjectVO.inversed ? _placeSpot3D.gb3d.centerPos + GardenUtils.CalcWorldPosFromLocalPos(-0.5f, -0.5f)
                : _placeSpot3D.gb3d.centerPos + GardenUtils.CalcWorldPosFromLocalPos( 0.5f, -0.5f);
            transform.position = pos;

            var tween1 = PosTo(2, _placeSpot3D.transform.position, () => _gu2d.GotoAndPlay("walk", true), null);

            _tween.appendDelay(_currentRestSec + 4.0f); //+4.0秒は　hideからbath位置への移動の4秒を含む
            _tween.append(tween1);
            _tween.setOnCompleteHandler(t =>
            {
                _agent.enabled = true;
                DisposeTween();
                PrepareForWalking();
            });

            _tween.play();
        }

        void PlayDancing1Tween()
        {
            _agent.enabled = false;
            DisposeTween();
            _tween = new GoTweenChain();

            _gu2d.GotoAndPlay("dance_1", true);

            // Runs one frame later because this is reached from Execute's Walking case, which
            // assigns _direction right after CheckArrivedPoint returns and would overwrite an
            // immediate value. The unit faces the building centre.
            Utils.DelayCall(Time.deltaTime, () =>
            {
                var centerPos = _placeSpot3D.gb3d.centerPos;
                if (centerPos.x < _placeSpot3D.transform.position.x)
                {
                    _direction = Direction.LEFT;
                }
                else
                {
                    _direction = Direction.RIGHT;
                }
            });

            // Dancing holds only for _currentRestSec, with none of the 4 second allowance the
            // other activities add.
            _tween.appendDelay(_currentRestSec);
            _tween.setOnCompleteHandler(t =>
            {
                _agent.enabled = true;
                DisposeTween();
                PrepareForWalking();
            });

            _tween.play();
        }

        void PlayDancing2Tween()
        {
            _agent.enabled = false;
            DisposeTween();

            // Delayed for the same reason as in PlayDancing1Tween; here inversed alone picks the
            // side.
            Utils.DelayCall(Time.deltaTime, () =>
            {
                if (_placeSpot3D.gb3d.gardenObjectVO.inversed)
                {
                    _direction = Direction.LEFT;
                }
                else
                {
                    _direction = Direction.RIGHT;
                }
            });

            _tween = new GoTweenChain();
            _gu2d.GotoAndPlay("dance_2", true);

            _tween.appendDelay(_currentRestSec);
            _tween.setOnCompleteHandler(t =>
            {
                _agent.enabled = true;
                DisposeTween();
                PrepareForWalking();
            });

            _tween.play();
        }

        /// <summary>
        /// ガーデン育成画面で隠れガチャのキャラを拾った時に自身を檻の中に入れる
        /// </summary>
        /// <param name="gb3d"></param>
        public void StartInJail(GardenBuilding3d gb3d)
        {
            // The disabled agent stops the NavMesh from pulling the unit while Execute pins it to
            // the cage offset.
            _agent.enabled = false;

            SetAIState(AIState.InJail);
            _gu2d.GotoAndPlay("wait_normal_2", true);

            _cageGb3d = gb3d;
            _difPosFromCage = transform.position - _cageGb3d.transform.position;
        }

        public void EndInJail()
        {
            // Only drops the link; Execute turns a missing cage into StartWaiting.
            _cageGb3d = null;
        }

        /// <summary>
        /// Builds an unstarted linear move. At its start the unit faces the destination by
        /// comparing x coordinates, then the optional callbacks run; nothing is chained here.
        /// </summary>
        GoTween PosTo(float duration, Vector3 dest, Action onBegin = null, Action onComplete = null)
        {
            GoTween tween = transform.positionTo(duration, dest, GoEaseType.Linear);
            tween.setOnBeginHandler(t =>
            {
                if (dest.x < transform.position.x)
                {
                    _direction = Direction.LEFT;
                }
                else
                {
                    _direction = Direction.RIGHT;
                }

                if (onBegin != null)
                {
                    onBegin();
                }
            });
            tween.setOnCompleteHandler(t =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });

            return tween;
        }

        void LookAtCC3d()
        {
            // The Unity null test also treats a destroyed watched unit as missing.
            if (!_lookGU3d)
            {
                return;
            }

            var dt = _lookGU3d.transform.position - transform.position;
            if ( dt == Vector3.zero) return;
            var look = Quaternion.LookRotation(_lookGU3d.transform.position - transform.position);
            // Turns 7.5 times deltaTime of the remaining angle each frame, about 12.5 percent at
            // 60 fps, so turning is smooth and does not depend on the frame rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * 7.5f);
        }

        float DistanceSqr()
        {
            // Squared horizontal distance to the watched unit; 10000 (100 units) with no target
            // lies beyond every threshold used (0.25, 4 and 9).
            if (_lookGU3d)
            {
                var d1 = _lookGU3d.transform.position;
                var d2 = transform.position;
                d1.y = d2.y;
                return Vector3.SqrMagnitude(d1 - d2);
            }
            return 10000f;
        }

        void EnableUpdatePosition(bool flag)
        {
            // A disabled agent or inactive object cannot take these settings, so the call does
            // nothing there.
            if (!_agent.enabled || !gameObject.activeSelf)
            {
                return;
            }

            if (_agent.updatePosition != flag)
            {
                _agent.updatePosition = flag;
                if (flag)
                {
                    _agent.isStopped = false;
                }
                else
                {
                    // Stopping also drops the path, so turning position updates back on needs a
                    // new SetDestination.
                    _agent.isStopped = true;
                    _agent.ResetPath();
                }
            }
        }


        bool SearchLookAtTarget()
        {
            var prevLookGU3d = _lookGU3d;
            // Interest only drains while the target is more than 3 units away; for example, a
            // target 4 units away for over 1 second is dropped at the next search.
            if (_lookGU3d && Vector3.SqrMagnitude(_lookGU3d.transform.position - transform.position) > 3 * 3)
            {
                _interestTime -= Time.deltaTime;
            }

            if (_lookGU3d == null || _interestTime < 0)
            {
                // Looks only within 2 units, and a null result clears the target; a new target
                // gets 1 second of interest.
                _lookGU3d = _manager.GetNearCharChip3d(this, 2f);
                if (_lookGU3d)
                {
                    _interestTime = 1f;
                }
            }
            return prevLookGU3d != _lookGU3d;
        }

        public void OnChangeGardenBuilding(List<int> spotIds)
        {
            // An activity whose reserved spot belongs to a changed building is cancelled: the spot
            // is freed, the tween destroyed and the sleep lean reset.
            if (spotIds.Contains(_spotId))
            {
                DisposeTween();
                _manager.ReleasePlaceSpot(_spotId);
                _spotId = -1;
                _placeSpot3D = null;
                StartWaiting();
                _gu2d.chipParent.localRotation = Quaternion.Euler(Vector3.zero);
                UnityEngine.Debug.Log("motionCanceled");
            }
        }

        public void RoundPos()
        {
            var x = transform.localPosition.x;
            var z = transform.localPosition.z;

            // Local x is clamped to [0.5, GRID_WIDTH_X + 0.5] and z to [-GRID_WIDTH_Y - 0.5,
            // -0.5], because grid rows run along negative z; x = 0.2 becomes 0.5.
            if (x > GardenManager.GRID_WIDTH_X + 0.5f)
            {
                x = GardenManager.GRID_WIDTH_X + 0.5f;
            }
            if (x < 0.5f)
            {
                x = 0.5f;
            }
            if (z < -1 * GardenManager.GRID_WIDTH_Y - 0.5f)
            {
                z = -1 * GardenManager.GRID_WIDTH_Y - 0.5f;
            }
            if (z > -0.5f)
            {
                z = -0.5f;
            }

            transform.localPosition = new Vector3(x, transform.localPosition.y, z);
        }

        void DisposeTween()
        {
            if (_tween != null)
            {
                _tween.destroy();
                _tween = null;
            }
            // Callers that need the agent disabled must do so after this call.
            if (!_agent.enabled)
            {
                _agent.enabled = true;
            }
        }

        void StartWalkBackFromSleep(AbstractGoTween t)
        {
            _gu2d.GotoAndPlay("walk", true);
            // Moves the pivot and anchors back to bottom centre after the sleep lean.
            _gu2d.chipParent.anchorMin = _gu2d.chipParent.anchorMax = _gu2d.chipParent.pivot = new Vector2(0.5f, 0);
        }
    }
}
