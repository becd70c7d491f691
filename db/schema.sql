-- Tables of the mapped statements in src/Maps and of CommonDao.Log, for MariaDB.
create table file (
  fileno bigint auto_increment primary key,
  fgno bigint not null,
  fname varchar(200) not null
);

create table syserror (
  errno bigint auto_increment primary key,
  err text,
  userno bigint,
  cdt datetime not null default current_timestamp
);

create table users (
  userno int auto_increment primary key,
  isjoin int not null default 0
);
