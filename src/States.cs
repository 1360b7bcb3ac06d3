// Round states of the balloon and bomb-drop mode controllers, in the order ++currentState steps through them
public enum States : byte
{
    warm_up,
    start_round,
    full_round,
    check_time_through_round,
    call_end_round_functions,
    end_round,
    present_score,
    wait_for_acknowledge,
    round_status_landing,
    unknown
}
