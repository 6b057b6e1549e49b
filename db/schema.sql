CREATE TABLE IF NOT EXISTS users (
    username          text PRIMARY KEY,
    plain_password    text NOT NULL,
    permission_tier   text NOT NULL,
    expire_date       timestamp,
    ai_uses_remaining integer,
    export_remaining  integer,
    boards_limit      integer,
    export_limit      integer,
    download_limit    integer,
    export_count      integer,
    download_count    integer,
    created_at        timestamp,
    last_quota_reset  timestamp
);
